/*
 * Shows a colored save or load result in a text field and clears it after _msgDuration seconds.
 * Each call to UpdateStatus replaces the message and restarts the countdown, and Update does
 * nothing while no message is active.
 */
using System;
using TMPro;
using UnityEngine;

public class LayoutEditorStatusView : MonoBehaviour
{
    [SerializeField] private TMP_Text _text;
    
    [SerializeField] private OpStatusMsg _saveMsg;
    [SerializeField] private OpStatusMsg _loadMsg;
    
    [SerializeField] private Color _successColor;
    [SerializeField] private Color _errorColor;
    
    [SerializeField] private float _msgDuration;
    
    private bool _active;
    private float _passedTime;
    
    private void Update()
    {
        if (!_active)
        {
            return;
        }

        if (_passedTime >= _msgDuration)
        {
            _text.text = String.Empty;
            _passedTime = 0;
            _active = false;
        }
        else
        {
            _passedTime += Time.deltaTime;
        }
    }
    
    /// <summary>
    /// opLoading picks the load messages when true and the save messages when false. success picks
    /// the success text and color or the error text and color. LayoutEditor calls this after each
    /// save or load attempt.
    /// </summary>
    public void UpdateStatus(bool opLoading, bool success)
    {
        var opMsg = opLoading ? _loadMsg : _saveMsg;
        var msg = success ? opMsg.Success.ToColor(_successColor) : opMsg.Error.ToColor(_errorColor);
        _text.text = msg;
        // Restart the display time so a second message in quick succession gets the full duration.
        _passedTime = 0;
        _active = true;
    }

    [Serializable]
    public class OpStatusMsg
    {
        public string Success;
        public string Error;
    }
}
