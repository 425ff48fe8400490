/*
 * Wraps a legacy Animation clip looked up by the name Anim, optionally with a custom speed, a
 * random start time, and the object kept inactive until one of the play methods activates it.
 */
using UnityEngine;

public class AnimationPlay : MonoBehaviour
{
    #region FIELDS

    public bool disableGameobjectAtStart;
    public bool playAutomatically;
    public float animationSpeed = 1f;
    public bool randomizeStart;

    Animation anim;
    AnimationState animState;

    #endregion

    #region METHODS

    void Start()
    {
        anim = GetComponent<Animation>();

        //name of the animtion must be - Anim
        animState = anim["Anim"];
        if (animationSpeed != 1)
            animState.speed = animationSpeed;

        if (disableGameobjectAtStart) gameObject.SetActive(false);

        if (playAutomatically)
            Play();
    }

    public void Play()
    {
        if (disableGameobjectAtStart) gameObject.SetActive(true);

        // Picks a start point anywhere within the clip's length.
        if (randomizeStart) animState.time = Random.Range(0f, animState.length);

        anim.Play();
    }

    public void SetCursorToTime(float time)
    {
        if (disableGameobjectAtStart) gameObject.SetActive(true);

        animState.time = time;
        anim.Play();
        // Play then Sample applies the pose at the given time this frame, and Stop freezes it
        // there instead of playing on.
        anim.Sample();
        anim.Stop();
    }

    public void PlayFromTime(float time)
    {
        if (disableGameobjectAtStart) gameObject.SetActive(true);

        animState.time = time;
        anim.Play();
        anim.Sample();
    }

    #endregion
}
