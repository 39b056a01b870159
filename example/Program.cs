// The host's part: plays the engine for the game's start class drataVio.App. Starts the server stand-in,
// loads the boot scene, runs frames until the town is shown, prints what the screens show, and exits.
using System;
using UnityEngine;

namespace example
{
    public static class Program
    {
        public static int Main()
        {
            using (var server = new ServerStandIn())
            {
                Scenes.Register();
                EngineHost.LoadScene(Scenes.BOOT);
                if (!EngineHost.RunUntil(Scenes.TownShown, 30f))
                {
                    Console.Error.WriteLine("the town was not shown");
                    return 1;
                }
                foreach (var text in EngineHost.ActiveTexts())
                    if (!string.IsNullOrEmpty(text.text)) Console.WriteLine(text.name + ": " + text.text);
            }
            return 0;
        }
    }
}
