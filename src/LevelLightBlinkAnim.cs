/*
 * Flashes the scene's ambient light and fades a shared spot-light material on the beats of the
 * running level. OnEnable hooks GameManager's start, game-over and win events. Game start launches
 * AnimCoroutine, which turns GameTimer's input tab into beat times and waits for each beat in
 * turn. Game over or a win stops every coroutine. A beat triggers each effect only if its index
 * falls inside that effect's configured start and end range.
 */
using UnityEngine;
using System.Collections;

public class LevelLightBlinkAnim : MonoBehaviour 
{
  public float ambientLightBlinkTime = 0.1f;
  public Color ambientLightBlinkColor = Color.white;
  public int ambientLightStartBlink;
  public int ambientLightEndBlink;
  public float spotLightFadeSpeed = 8f;
  public GameObject[] spotLightsObjects;
  Material spotLightsMaterial;
  public int spotLightStartBlink;
  public int spotLightEndBlink;
  bool fadeSpotLightEnabled;
  float spotLightAlpha;
  Color spotLightColor;

  void OnEnable ()
  {
    GameManager.Instance.OnGameStart += StartAnimCoroutine;
    GameManager.Instance.OnGameOver += StopAnimCoroutine;
    GameManager.Instance.OnGameLevelWin += StopAnimCoroutine;

    PrepareSpotLightsMaterial ();
  }

  /// <summary>
  /// The first renderer's material instance becomes the shared one, and every later renderer is
  /// given that same instance, so one colour write fades all of them. The shared material is kept
  /// across re-enables.
  /// </summary>
  void PrepareSpotLightsMaterial () 
  {
    for (int i = 0; i < spotLightsObjects.Length; i++) {
      var rendererns = spotLightsObjects [i].GetComponentsInChildren<Renderer> ();
      foreach (var renderer in rendererns) {
        if (spotLightsMaterial == null) {
          spotLightsMaterial = renderer.material;
          spotLightColor = spotLightsMaterial.color;
        } else 
          renderer.material = spotLightsMaterial;
      }
    }
  }

  void OnDisable ()
  {
    if (GameManager.Instance != null) {
      GameManager.Instance.OnGameStart -= StartAnimCoroutine;
      GameManager.Instance.OnGameOver -= StopAnimCoroutine;
      GameManager.Instance.OnGameLevelWin -= StopAnimCoroutine;
    }
   
  }

  void StartAnimCoroutine ()
  {
    StartCoroutine (AnimCoroutine ());
  }

  /// <summary>
  /// StopAllCoroutines also ends FadeSpotLight. Clearing the flag lets the next game start a new
  /// fade.
  /// </summary>
  void StopAnimCoroutine() 
  {
    StopAllCoroutines ();
    fadeSpotLightEnabled = false;
  }

  IEnumerator AnimCoroutine() 
  {
    // Each active step i gets the time (i + 0.5) * interval, e.g. interval 0.4 and step 3 give
    // 1.4. Inactive steps stay 0 and are skipped below.
    float[] times = new float[GameTimer.Instance.currentInputTab.Length];
    for (int i = 0; i < times.Length; i++) {
      if (GameTimer.Instance.currentInputTab [i])
        times [i] = (i * GameTimer.Instance.currentStepInterval) + (GameTimer.Instance.currentStepInterval * 0.5f);
    }
    var index = 0;
    var run = true;
    while (GameTimer.Instance.GameTime > times[index]) index++;
    // One before the first step still to come, which may be -1 when none has passed.
    index--;
    do {    
      if (index >= times.Length - 1) {
        run = false;
        break;
      }
      // The pre-increment moves to the next non-zero beat time. Reaching the last entry ends the
      // loop.
      while (times[++index] == 0) {
        if (index >= times.Length - 1) {
          run = false;
          break;
        }
      }
      if (!run) break;
      // Waits frame by frame until the game time passes this beat.
      do {
        yield return null;
      }   while (GameTimer.Instance.GameTime <= times[index]);
      if(index >= ambientLightStartBlink && index < ambientLightEndBlink) RenderSettings.ambientLight = ambientLightBlinkColor;

      if (index >= spotLightStartBlink && index < spotLightEndBlink) {
        spotLightAlpha = 1f;
        // FadeSpotLight is started once a game; later beats just reset the alpha to 1 and the
        // running fade lowers it again.
        if (!fadeSpotLightEnabled) {
          if (!GameManager.Instance.UseHardMode) PerfectTimeManager.Instance.dontShowLightMesh = true;
          fadeSpotLightEnabled = true;
          StartCoroutine (FadeSpotLight ());
        }
      }
      // After the blink time, the ambient light returns to the current level's colour.
      yield return new WaitForSeconds(ambientLightBlinkTime);
      RenderSettings.ambientLight = GameColorManager.Instance.currentLevelColorsDescription.ambientColor;
    }
    while (run);
    yield return null;
  }

  /// <summary>
  /// Runs until stopped. Alpha drops by spotLightFadeSpeed per second, so at 8 a beat fades out in
  /// about 0.125 s. Alpha can dip slightly below 0 before the check stops the updates.
  /// </summary>
  IEnumerator FadeSpotLight() 
  {
    while (true) {
      yield return null;
      if (spotLightAlpha > 0) {        
        spotLightAlpha -= Time.deltaTime * spotLightFadeSpeed;
        spotLightColor.a = spotLightAlpha;
        spotLightsMaterial.color = spotLightColor;
      }
      
    }
  }
}
