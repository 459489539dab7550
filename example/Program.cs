// The start: does the engine's part. It loads scene 0, then reads one command a line from standard input,
// turns it into touches, taps or time passing, and prints what the screen shows after it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

SceneManager.builders[0] = Scene0.Build;
SceneManager.LoadScene(0);
Engine.Frame();
Console.Write(Commands.Screen());

string line;
while((line = Console.ReadLine()) != null){
    if(line.Trim() == "")
        continue;
    Console.WriteLine("> " + line);
    Commands.Run(line);
    Console.Write(Commands.Screen());
}

// Unity saves PlayerPrefs when the game quits.
PlayerPrefs.Save();

public static class Commands
{
    // The scene's buttons, as Unity's UI calls them.
    static Dictionary<string, Action> buttons = new Dictionary<string, Action>{
        ["settings"] = () => GameManager.main.openSettings(),
        ["closesettings"] = () => GameManager.main.closeSettings(),
        ["challenges"] = () => ChallangesController.main.openMenu(),
        ["back"] = () => ChallangesController.main.closeMenu(),
        ["sound"] = () => UnityEngine.Object.FindObjectOfType<SoundButtonController>().OnClicked(),
        ["vfx"] = () => UnityEngine.Object.FindObjectOfType<VFXButtonController>().OnClicked(),
        ["googleplay"] = () => UnityEngine.Object.FindObjectOfType<GooglePlayButtonController>().OnClicked(),
        ["link"] = () => UnityEngine.Object.FindObjectOfType<LinkButtonController>().openLink(),
        ["menu"] = () => GameManager.main.OnReturnToMenuButtonClicked(),
        ["tip"] = () => UnityEngine.Object.FindObjectOfType<LoadingController>().setRandomText(),
    };

    // Each command but wait is followed by half a second of frames.
    public static void Run(string line){
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
        string name = words.Length == 2 ? words[1] : "";
        Card card = ChallangesController.main.cards.FirstOrDefault(c => c.name == name);

        if(words[0] == "wait" && n.Length == 1){
            Engine.Run(n[0]);
            return;
        }else if(words[0] == "swipe" && n.Length == 4 && !n.Contains(float.NaN)){
            swipe(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]));
        }else if(words[0] == "tilt" && n.Length == 3 && !n.Contains(float.NaN)){
            // The rate is the turn spread over the half second that follows, in radians a second.
            Vector3 old = Input.gyro.attitude.eulerAngles;
            Input.gyro.attitude = Quaternion.Euler(n[0], n[1], n[2]);
            Vector3 now = Input.gyro.attitude.eulerAngles;
            Input.gyro.rotationRate = new Vector3(Mathf.DeltaAngle(old.x, now.x), Mathf.DeltaAngle(old.y, now.y), Mathf.DeltaAngle(old.z, now.z)) * (Mathf.Deg2Rad * 2);
        }else if(line.Trim() == "escape"){
            Input.Press(KeyCode.Escape);
            Engine.Frame();
            Input.Release(KeyCode.Escape);
        }else if(words[0] == "tap" && card != null){
            card.OpenThisCardMode();
        }else if(words[0] == "tap" && buttons.ContainsKey(name)){
            buttons[name]();
        }else{
            Console.Error.WriteLine("unknown command or button: " + line);
            return;
        }
        Engine.Run(0.5f);
    }

    // A finger pressed at one world point, dragged over a few frames to the other, and lifted.
    static void swipe(Vector2 from, Vector2 to){
        for(int i = 0; i <= 6; i++){
            Input.mousePosition = Camera.main.WorldToScreenPoint(Vector2.Lerp(from, to, i / 6f));
            if(i == 0)
                Input.Press(KeyCode.Mouse0);
            if(i == 6)
                Input.Release(KeyCode.Mouse0);
            Engine.Frame();
        }
    }

    // Every active text and image, the paper's outline, the dots, and the Animator triggers fired since the last print.
    public static string Screen(){
        StringBuilder s = new StringBuilder();
        foreach(GameObject go in Engine.scene.Where(g => g.activeInHierarchy).ToList()){
            foreach(Component c in go.components){
                if(c is Text text)
                    s.AppendLine(go.name + ": " + text.text.Replace("\n", " "));
                if(c is TextMeshPro tmp)
                    s.AppendLine(go.name + ": " + tmp.text);
                if(c is Image image)
                    s.AppendLine(go.name + ": " + (image.sprite == null ? "blank" : image.sprite.name) + " " + image.color);
                if(c is Animator anim && anim.triggers.Count > 0){
                    s.AppendLine(go.name + " fired " + string.Join(", ", anim.triggers));
                    anim.triggers.Clear();
                }
            }
        }
        s.AppendLine("paper: " + string.Join(" ", GameManager.main.paper.points));
        s.AppendLine("dots: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Dot>().Select(d => (Vector2)d.transform.position)));
        return s.ToString();
    }
}
