// Stand-ins for the outside packages that the scripts name, other than the engine and DOTween:
// - TMPro (TextMesh Pro): a plain stand-in, a text that is not drawn.
// - SleekRender (a post-processing renderer): a plain stand-in holding its settings; nothing is rendered.
// - EZCameraShake (a camera-shake package): a small working replacement.
// - GooglePlayGames (the Google Play Games plugin and its sign-in and leaderboard service): a plain stand-in;
//   a local player signs in at once, and scores are written to the console and kept, not sent anywhere.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component { public string text = ""; }
}

namespace SleekRender
{
    public class SleekRenderPostProcess : Component { }

    public class SleekRenderSettings
    {
        public bool bloomEnabled;
        public float bloomIntensity;
        public bool colorizeEnabled;
        public Color32 colorize;
    }
}

namespace EZCameraShake
{
    // Moves its transform by a random offset of about the magnitude, fading in and out; last frame's
    // offset is taken off first, so tweens on the same transform still work.
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
        List<float[]> shakes = new List<float[]>();
        Vector3 offset;

        void Awake(){ Instance = this; }

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime){
            shakes.Add(new[] { magnitude, fadeInTime, fadeOutTime, 0 });
        }

        void Update(){
            transform.position -= offset;
            offset = Vector3.zero;
            foreach (var s in shakes.ToArray()){
                s[3] += Time.deltaTime;
                float k = s[3] < s[1] ? s[3] / s[1] : 1 - (s[3] - s[1]) / s[2];
                if (k <= 0) shakes.Remove(s);
                else offset += new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * (s[0] * k);
            }
            transform.position += offset;
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();
        public List<(string leaderboardId, long score)> reportedScores = new List<(string, long)>();
        bool signedIn;

        public void Authenticate(Action<bool> callback){
            signedIn = true;
            callback(true);
        }

        public void SignOut(){ signedIn = false; }

        public bool IsAuthenticated() => signedIn;

        public void ReportScore(long score, string leaderboardId, Action<bool> callback){
            Console.Error.WriteLine("leaderboard " + leaderboardId + ": " + score);
            reportedScores.Add((leaderboardId, score));
            callback(true);
        }
    }
}
