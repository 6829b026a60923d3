// Stand-in for NaughtyAttributes: inspector attributes, no behaviour outside the Unity editor.
using System;

namespace NaughtyAttributes;

public class ExpandableAttribute : Attribute { }

public class FoldoutAttribute : Attribute
{
    public FoldoutAttribute(string name) { }
}
