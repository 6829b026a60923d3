/*
 * Wraps text in a rich-text colour tag; red gives <color=#FF0000>text</color>.
 */
using UnityEngine;

public static class StringExtensions
{
    public static string ToColor(this string text, Color color) => $"<color=#{ColorUtility.ToHtmlStringRGB(color)}>{text}</color>";
}
