/*
 * Serializable record that pairs a page object with its PageType and extra transforms.
 */
using UnityEngine;

[System.Serializable]
public class PageSet
{
    public GameObject page;
    public PageType pageType;
    public Transform[] additionals;
}
