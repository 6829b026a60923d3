// Stand-in for UnityEngine.Transform: the parent/child hierarchy with local and world position,
// rotation and scale, written from this project's calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    private readonly List<Transform> _children = new List<Transform>();
    private Transform _parent;

    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent => _parent;
    public Transform root => _parent == null ? this : _parent.root;
    public int childCount => _children.Count;

    public Vector3 position
    {
        get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
        set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => _parent == null ? localRotation : _parent.rotation * localRotation;
        set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;

    public Vector3 TransformPoint(Vector3 point)
    {
        var local = localPosition + localRotation * Vector3.Scale(localScale, point);
        return _parent == null ? local : _parent.TransformPoint(local);
    }

    public Vector3 InverseTransformPoint(Vector3 point)
    {
        var p = Quaternion.Inverse(localRotation) * ((_parent == null ? point : _parent.InverseTransformPoint(point)) - localPosition);
        return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
    }

    public void SetParent(Transform parent) => SetParent(parent, true);

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        var (pos, rot, scale) = (position, rotation, lossyScale);
        _parent?._children.Remove(this);
        _parent = parent;
        parent?._children.Add(this);
        if (!worldPositionStays)
            return;
        var parentScale = parent == null ? Vector3.one : parent.lossyScale;
        localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
        rotation = rot;
        position = pos;
    }

    public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
    {
        this.rotation = rotation;
        this.position = position;
    }

    /// <summary>
    /// Enumerates a copy of the child list, so children detached inside a foreach are still
    /// visited, unlike Unity, whose enumerator reads the live children by index.
    /// </summary>
    public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

    internal IEnumerable<Transform> Subtree() => new[] { this }.Concat(_children.ToList().SelectMany(c => c.Subtree()));
}
