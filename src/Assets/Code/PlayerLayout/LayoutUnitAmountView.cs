/*
 * Renders a "current of max" counter by replacing two marker strings in the text's starting
 * content. It colors the result by whether the count is within the limit. The text stays hidden
 * from Awake until Init sets the maximum and shows it.
 */
using TMPro;
using UnityEngine;

public class LayoutUnitAmountView : MonoBehaviour
{
    [SerializeField] private TMP_Text _view;
    [SerializeField] private string _specialSymbolA;
    [SerializeField] private string _specialSymbolB;
    [SerializeField] private Color _validColor;
    [SerializeField] private Color _invalidColor;
    
    private string _start;
    private int _max;

    private void Awake()
    {
        // The authored text is kept as a template, so each update starts again from the markers.
        _start = _view.text;
        Deactivate();
    }
    
    public void Init(int cur, int max)
    {
        _max = max;
        UpdateView(cur);
        Activate();
    }
    
    public void UpdateView(int cur)
    {
        // For example, with markers "#" and "$" and template "#/$", cur 7 and max 10 give "7/10"
        // in the valid color, and 11 gives the invalid color.
        var msg = _start.Replace(_specialSymbolA, cur.ToString());
        msg = msg.Replace(_specialSymbolB, _max.ToString());
        var color = cur <= _max ? _validColor : _invalidColor;
        _view.text = msg.ToColor(color);
    }
    
    public void Activate()
    {
        _view.enabled = true;
    }
    
    public void Deactivate()
    {
        _view.enabled = false;
    }
}
