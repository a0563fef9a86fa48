// Stand-in for the NativeShare plug-in: prints the text it would share (there is no screen to
// capture).
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void ShareScreenshotWithText(string text)
    {
        Engine.Print("share: " + text);
    }
}
