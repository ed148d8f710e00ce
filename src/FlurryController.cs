/*
 * Thin wrapper over FlurryManager.logEvent that sends named events; Events first turns a flat
 * array of alternating keys and values into a Hashtable.
 */
using UnityEngine;
using System.Collections;
public class FlurryController
{
    public  FlurryController() {
    }
    public void Login()
    {
        FlurryManager.logEvent("Logined");
    }
    public void EnterGame() {
        FlurryManager.logEvent("enter_game");
    }

    public void LevelFailed(int lvl = 0){
        Hashtable p = new Hashtable();
        p.Add("lvl", lvl);
        FlurryManager.logEvent("level_failed", p);
    }

    public  void MainMenu() {
        FlurryManager.logEvent("main_menu");
    }

    /// <summary>
    /// Pairs elements 0-1, 2-3 and so on. An odd trailing key is dropped, and a repeated key makes
    /// Hashtable.Add throw ArgumentException.
    /// </summary>
    public void Events(string name, params string[]  parameter) {
        Hashtable par = new Hashtable();
        
        for (int i = 0; i < parameter.Length - 1; i = i + 2) {
            par.Add(parameter[i], parameter[i + 1]);
        }
        FlurryManager.logEvent(name, par);
    }

    public void SimpleEvent(string name) {
        FlurryManager.logEvent(name);
    }
}
