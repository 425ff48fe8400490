/*
 * Flies one sprite particle in three phases. It grows while drifting to a random point near the
 * start, eases to a random point near the end, then shrinks and hides. Init must run first,
 * because it caches the transform and rest scale. All timing uses unscaled time.
 */
using UnityEngine;

public class SpriteParticleAnim : MonoBehaviour
{
    public enum SpriteType
    {
        diamond, note, heart, key
    }

    enum Phaze
    {
        scaleUp, move, scaleDown
    }

    Transform trans;
    Vector3 pos0;
    Vector3 pos1;
    Vector3 pos2;
    Vector3 s0;
    Vector3 s1;
    Vector3 s2;
    Vector3 currentPos;
    Quaternion myRandomRot;
    Quaternion identityRot = Quaternion.identity;
    float factor;
    float currentSpeed = 2;
    float speed = 2;
    Phaze animPhaze;
    Vector3 targetPos;

    /// <summary>
    /// in this, i dependent on childs and activate only one
    /// </summary>
    /// <param name="type"></param>
    public void SetSprite(SpriteType type)
    {
        // Child order must match SpriteType: the child whose index equals the enum value is shown
        // and the others are hidden.
        for (int i = 0; i < trans.childCount; i++)
        {
            trans.GetChild(i).gameObject.SetActive(i == (int)type);
        }
    }

    float randomRangeSpeedFactor = 0.66f;

    public void Init()
    {
        trans = transform;
        s2 = trans.localScale;
        s0 = Vector3.zero;
        // s2 is the scale at Init, s1 is 1.5 times it, and s0 is zero.
        s1 = s2 * 1.5f;
        enabled = false;
    }

    int randomRangePositionFactor = 70;

    public void Hide()
    {
        gameObject.SetActive(false);
        enabled = false;
    }

    public void StartAnim(Vector3 startPos, Vector3 endPos, float randomPositionRangeFactor = 1)
    {
        // Speed 2 ± 0.66 gives 1.34 to 2.66, so the grow phase lasts about 0.38 to 0.75 seconds.
        currentSpeed = speed + Random.Range(-randomRangeSpeedFactor, randomRangeSpeedFactor);
        gameObject.SetActive(true);

        currentPos = startPos;
        pos0 = startPos;
        // Integer Random.Range gives start offsets of -70 to 69 per axis. The end offsets are
        // floats, up to ±35 on x and ±17.5 on y, and all offsets are scaled by
        // randomPositionRangeFactor.
        pos1 = startPos + new Vector3(Random.Range(-randomRangePositionFactor, randomRangePositionFactor),
            Random.Range(-randomRangePositionFactor, randomRangePositionFactor), 0) * randomPositionRangeFactor;

        pos2 = endPos + new Vector3(Random.Range(-randomRangePositionFactor * 0.5f, randomRangePositionFactor * 0.5f),
            Random.Range(-randomRangePositionFactor * 0.25f, randomRangePositionFactor * 0.25f), 0) * randomPositionRangeFactor;

        targetPos = startPos;
        trans.localScale = s0;
        trans.position = targetPos;
        trans.rotation = identityRot;
        factor = 0;
        myRandomRot = Quaternion.Euler(0, 0, Random.Range(-20f, 20f));

        animPhaze = Phaze.scaleUp;
        enabled = true;
    }

    void Update()
    {
        switch (animPhaze)
        {
            case Phaze.scaleUp:
                factor += Time.unscaledDeltaTime * currentSpeed;
                targetPos = Vector3.Lerp(pos0, pos1, factor);
                trans.localScale = Vector3.Lerp(s0, s1, factor);
                trans.rotation = Quaternion.Lerp(trans.rotation, myRandomRot, factor);
                
                if (factor >= 1)
                {
                    factor = 0;
                    trans.localScale = s2;
                    animPhaze = Phaze.move;
                }
                break;
            case Phaze.move:
                // Easing toward 1.5 lets factor reach 1 in finite time.
                factor = Mathf.Lerp(factor, 1.5f, Time.unscaledDeltaTime * currentSpeed);
                targetPos = Vector3.Lerp(pos1, pos2, factor);
                
                if (factor >= 1)
                {
                    // The shrink runs at twice this particle's speed.
                    currentSpeed *= 2;
                    factor = 0;
                    animPhaze = Phaze.scaleDown;
                }
                break;
            case Phaze.scaleDown:
                factor += Time.unscaledDeltaTime * currentSpeed;
                // Scale restarts from s1, 1.5 times rest size, rather than from the s2 set when
                // growing ended.
                trans.localScale = Vector3.Lerp(s1, s0, factor);
                trans.rotation = Quaternion.Lerp(myRandomRot, identityRot, factor);
                
                if (factor >= 1)
                {
                    Hide();
                }
                break;
        }
        // The transform chases targetPos instead of jumping to it, which smooths the path; while
        // shrinking, targetPos stays at pos2.
        trans.position = Vector3.Lerp(trans.position, targetPos, Time.unscaledDeltaTime * 10);
    }
}
