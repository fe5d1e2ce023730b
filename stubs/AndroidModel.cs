// Stand-in for the Android side of the game, which HomeUI's privacy-policy button calls into. It only
// says that it was asked.
using UnityEngine;

public static class AndroidModel
{
    public static void AdShowVideoAd() { Engine.Say("android asked: AdShowVideoAd"); }
}
