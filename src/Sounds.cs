/*
 * Plays a random clip from one of several categories as a one-shot at a point 5 units in front of
 * the main camera. AudioSource.PlayClipAtPoint creates a temporary audio source for each call and
 * disposes of it after the clip ends. Each method needs a non-empty array and a camera tagged as
 * main.
 */
using UnityEngine;

public class Sounds : MonoBehaviour
{
    public AudioClip[] bells;
    public AudioClip[] scrams;
    public AudioClip[] feet;
    public AudioClip[] cheers;
    public AudioClip[] mehs;
    public AudioClip[] buhs;
    public AudioClip[] falls;
    public AudioClip[] fireworks;
    public AudioClip[] jingles;

    public void PlayBell()
    {
        // Each call picks its clip anew, so repeated calls can vary between the clips in the
        // array.
        AudioSource.PlayClipAtPoint(Utils.Random(bells), Camera.main.transform.position + Camera.main.transform.forward * 5);
    }

    public void PlayScram()
    {
        AudioSource.PlayClipAtPoint(Utils.Random(scrams), Camera.main.transform.position + Camera.main.transform.forward * 5);
    }

    public void PlayCheer()
    {
        AudioSource.PlayClipAtPoint(Utils.Random(cheers), Camera.main.transform.position + Camera.main.transform.forward * 5);
    }

    public void PlayMeh()
    {
        AudioSource.PlayClipAtPoint(Utils.Random(mehs), Camera.main.transform.position + Camera.main.transform.forward * 5);
    }

    public void PlayBuh()
    {
        AudioSource.PlayClipAtPoint(Utils.Random(buhs), Camera.main.transform.position + Camera.main.transform.forward * 5);
    }

    public void PlayFall()
    {
        AudioSource.PlayClipAtPoint(Utils.Random(falls), Camera.main.transform.position + Camera.main.transform.forward * 5);
    }

    public void PlayFeet()
    {
        AudioSource.PlayClipAtPoint(Utils.Random(feet), Camera.main.transform.position + Camera.main.transform.forward * 5);
    }

    public void PlayFireworks()
    {
        AudioSource.PlayClipAtPoint(Utils.Random(fireworks), Camera.main.transform.position + Camera.main.transform.forward * 5);
    }

    public void PlayJingle()
    {
        AudioSource.PlayClipAtPoint(Utils.Random(jingles), Camera.main.transform.position + Camera.main.transform.forward * 5);
    }
}
