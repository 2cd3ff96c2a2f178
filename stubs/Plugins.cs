// Stand-ins for the 2DxFX grey shader effect, the analytics service and the sound player: the
// effect only holds its amount, the others print what they would send or play.
using System;
using UnityEngine;

public class _2dxFX_GrayScale : MonoBehaviour
{
    public float _EffectAmount;
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Console.WriteLine("analytics: screen " + title);
    }
}

public static class AudioAssistant
{
    public static void Shot(string clip)
    {
        Console.WriteLine("sound: " + clip);
    }
}
