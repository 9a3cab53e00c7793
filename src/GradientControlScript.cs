/*
 * Lets other components fire a named trigger on the gradient Animator and play one-shot clips.
 */
using UnityEngine;
public class GradientControlScript : MonoBehaviour
{

    public Animator gradientAnimator;
    public AudioSource SFX;

    public void DoTrigger(string trigger)
    {
        gradientAnimator.SetTrigger(trigger);
    }

    public void PlaySound(AudioClip clip)
    {
        SFX.PlayOneShot(clip);
    }
}
