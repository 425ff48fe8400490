/*
 * Sets a UI Text's visibility, color and uniform scale directly, or animates them by coroutine
 * between two color/scale pairs, showing and hiding an optional linked GuiImageAnim alongside.
 * ShowAnim stores the endpoints in fields that AnimCor reads, and OnDisable stops the coroutine
 * and hides both the text and the linked animation. Public methods call Init first when
 * initialized is false.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AnimatedText : MonoBehaviour
{
    public bool hideOnStart = true;
    public GuiImageAnim relatedAnim;
    
    Text myText;
    Transform trans;
    Vector3 one;
    bool initialized;

    Color fromColor,toColor;
    Vector3 fromScale,toScale;
    float holdFirstFrameTime,speed;

    void Init()
    {
        one = Vector3.one;
        trans = transform;
        myText = GetComponent<Text>();
    }

    void Start()
    {
        if (!initialized) Init();
        
        if (hideOnStart) Hide();
    }
    public void Hide()
    {
        if (!initialized) Init();
        myText.enabled = false;        
    }

    public void SetFrame(Color toColor,float toScale)
    {
        if (!initialized) Init();
        myText.enabled = true;
        myText.color = toColor;
        trans.localScale=one * toScale;
    }
    public void SetText(string txt)
    {
        if (!initialized) Init();
        myText.enabled = true;
        myText.text = txt;
    }
    public void SetColor(Color c)
    {
        if (!initialized) Init();
        myText.color = c;
    }

    public void ShowAnim(Color _fromColor, Color _toColor, float _fromScale, float _toScale, float _holdFirstFrameTime, float _speed)
    {
        if (!initialized) Init();
        myText.enabled = true;
        fromColor = _fromColor;
        toColor = _toColor;
        fromScale = one * _fromScale;
        toScale = one * _toScale;
        speed = _speed;
        holdFirstFrameTime = _holdFirstFrameTime;

        // Stopping by name first keeps one AnimCor running, so a repeat call restarts from the new
        // endpoints.
        StopCoroutine("AnimCor");
        StartCoroutine("AnimCor");

        if (relatedAnim)
            relatedAnim.Show();

    }

    void OnDisable()
    {
        if (!initialized) Init();
        StopCoroutine("AnimCor");
        Hide();
        if (relatedAnim)
            relatedAnim.Hide();

    }
    IEnumerator AnimCor()
    {
        myText.color = fromColor;
        trans.localScale = fromScale;

        yield return new WaitForSeconds(holdFirstFrameTime);

        if (relatedAnim)
            relatedAnim.Hide();

        float factor = 0;
        do
        {
            // Eases toward 1.1 so that factor passes 1 in a finite number of frames: with speed 5
            // at 0.02 s a frame, the gap to 1.1 shrinks by a tenth each frame and factor reaches 1
            // after 23 frames; speed must be positive or the loop never ends.
            factor = Mathf.Lerp(factor, 1.1f, speed * Time.deltaTime);
            myText.color = Color.Lerp(fromColor, toColor, factor);
            trans.localScale = Vector3.Lerp(fromScale, toScale, factor);

            yield return 0;

        } while (factor < 1);


        if (toColor.a < 0.01f) myText.enabled = false;

    }
}
