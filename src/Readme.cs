/*
 * Asset holding a title, an icon and sections of heading, text and link.
 */
using System;
using UnityEngine;

[CreateAssetMenu( fileName = "Readme" )]
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool	loadedLayout;

    [Serializable]
	public class Section
	{
		public string heading, text, linkText, url;
	}
}
