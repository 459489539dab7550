using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager main;

    // Each sound is an AudioSource on an object named after it.
    public AudioSource[] sounds;

    void Awake(){
        main = this;
    }

    public void Play(string name){
        foreach (var sound in sounds)
        {
            if(sound.name == name){
                sound.Play();
                return;
            }
        }

        Debug.LogWarning("No sound named " + name);
    }
}
