/*
 * The content of one tutorial page, kept as serialized data.
 */
using UnityEngine;

[System.Serializable]
public class TutorialPageInfo
{
    public Sprite icon;
    public string title;
    public string message;
    public bool showLink;
}
