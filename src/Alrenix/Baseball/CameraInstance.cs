/*
 * Drives the main camera's extra behaviour: it scrolls the skybox textures every frame, switches
 * between a plain-colour debug view and the normal view, restarts two DOTween animations by id,
 * and eases the camera between its start pose and an upgrade pose. Awake saves the start pose and
 * culling mask, and Start loads the upgrade pose and curves from GameSettings, so both must run
 * before MoveToFront or MoveToBack. The two moves share movePoint as progress from 0 (start) to 1
 * (upgrade), so either can resume where the other was cut off. They set and clear the
 * NoCharacterMenu swing bit, which also stops CameraMovement from easing the camera.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Alrenix.Baseball
{
  public class CameraInstance : MonoBehaviour
  {
    public static CameraInstance Instance;
    public DOTweenAnimation chargeAnimation;
    public DOTweenAnimation hitAnimation;
    public Skybox skybox;
    public float skyboxXSpeed;
    /// <summary>
    /// Texture properties whose offsets Update scrolls together, so all four sides move in step.
    /// </summary>
    readonly string[] skyboxTextures = new string[4]
    {
      "_FrontTex",
      "_BackTex",
      "_LeftTex",
      "_RightTex"
    };
    Vector3 StartPoint;
    Vector3 StartRotation;
    Vector3 UpgradePoint;
    Vector3 UpgradeRotation;
    AnimationCurve MoveCurveX;
    AnimationCurve MoveCurveY;
    AnimationCurve MoveCurveZ;
    AnimationCurve RotationCurve;

    float MoveDuration;
    int defaultCullingMask;
    /// <summary>
    /// Progress of the camera move, 0 at the start pose and 1 at the upgrade pose, written every
    /// frame by both coroutines.
    /// </summary>
    float movePoint;
    Vector2 skyboxOffset;

    void Awake()
    {
      // Saved so SetDebugToggle can restore the normal layers after applying its debug mask.
      defaultCullingMask = Camera.main.cullingMask;
      Instance = this;
      StartPoint = transform.position;
      StartRotation = transform.eulerAngles;
    }

    void Start()
    {
      // Working on a copy keeps the offset changes out of the shared material asset.
      skybox.material = new Material(skybox.material);
      skyboxOffset = skybox.material.mainTextureOffset;

      if (!SetCanvasBounds.IsIPhoneX())
      {
        UpgradePoint = GameSettings.CameraPropertiesAlternate.rotatedPoint;
        UpgradeRotation = GameSettings.CameraPropertiesAlternate.rotatedRotation;
      }
      else
      {
        UpgradePoint = GameSettings.CameraPropertiesAlternate.rotatedPointIPhoneX;
        UpgradeRotation = GameSettings.CameraPropertiesAlternate.rotatedRotationIPhoneX;
      }

      MoveCurveX = GameSettings.CameraPropertiesAlternate.moveCurveX;
      MoveCurveY = GameSettings.CameraPropertiesAlternate.moveCurveY;
      MoveCurveZ = GameSettings.CameraPropertiesAlternate.moveCurveZ;
      RotationCurve = GameSettings.CameraPropertiesAlternate.rotationCurve;
      MoveDuration = GameSettings.CameraPropertiesAlternate.moveDuration;
    }

    void Update()
    {
      skyboxOffset.x += (skyboxXSpeed * Time.deltaTime);
      // Wraps the offset: 0.95 plus 0.1 gives 1.05, which is kept as 0.05; with a negative speed
      // the value stays between -1 and 0.
      skyboxOffset.x %= 1;

      for (int id = 0; id < skyboxTextures.Length; id++)
      {
        skybox.material.SetTextureOffset(skyboxTextures[id], skyboxOffset);
      }
    }

    public void SetDebugToggle()
    {
      // The debug view shows only the listed layers over a solid colour; the other branch restores
      // the skybox and the mask saved in Awake.
      if (GameSettings.Debug.CustomUI)
      {
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        Camera.main.backgroundColor = DebugCustomColor.Instance.c;
        Camera.main.cullingMask = LayerMask.GetMask("UI", "IgnoreBallShadow", "Player", "ForceMeter");
      }
      else
      {
        Camera.main.clearFlags = CameraClearFlags.Skybox;
        Camera.main.cullingMask = defaultCullingMask;
      }
    }

    public void PlayChargeAnimation() => chargeAnimation.DORestartById(chargeAnimation.id);

    public void PlayHitAnimation() => hitAnimation.DORestartById(hitAnimation.id);

    public void MoveToFront()
    {
      // Stopping first cuts off a running MoveToBack, whose progress survives in movePoint.
      StopAllCoroutines();
      StartCoroutine(MoveToFrontCoroutine());
    }

    IEnumerator MoveToFrontCoroutine()
    {
      // The bit is set before the move so CameraMovement stops easing the camera; it stays set
      // until MoveToBack finishes.
      CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.SetBit(eCanSwing.NoCharacterMenu);
      Quaternion sRot = Quaternion.Euler(StartRotation);
      Quaternion tRot = Quaternion.Euler(UpgradeRotation);
      Vector3 pos = transform.position;
      // Resumes from saved progress: with movePoint 0.4 and MoveDuration 2 the clock starts at 0.8
      // s and the move takes 1.2 s more. With MoveDuration 0 the loop never runs.
      float time = movePoint * MoveDuration;

      while (time < MoveDuration)
      {
        time += Time.deltaTime;
        // Clamping makes the last frame land exactly on point 1.
        if (time >= MoveDuration) time = MoveDuration;

        float point = time / MoveDuration;
        movePoint = point;

        // Each axis follows its own curve, so the path can bend even though both endpoints are
        // fixed.
        pos.x = Mathf.Lerp(StartPoint.x, UpgradePoint.x, MoveCurveX.Evaluate(point));
        pos.y = Mathf.Lerp(StartPoint.y, UpgradePoint.y, MoveCurveY.Evaluate(point));
        pos.z = Mathf.Lerp(StartPoint.z, UpgradePoint.z, MoveCurveZ.Evaluate(point));
        transform.position = pos;
        transform.rotation = Quaternion.Lerp(sRot, tRot, RotationCurve.Evaluate(point));
        yield return new WaitForEndOfFrame();
      }
    }

    public void MoveToBack()
    {
      StopAllCoroutines();
      StartCoroutine(MoveToBackCoroutine());
    }

    IEnumerator MoveToBackCoroutine()
    {
      Quaternion sRot = Quaternion.Euler(StartRotation);
      Quaternion tRot = Quaternion.Euler(UpgradeRotation);
      Vector3 pos = transform.position;
      // Starts the clock at the progress already undone: movePoint 0.4 and MoveDuration 2 give 1.2
      // s, so point starts at 0.4 and falls to 0 over 0.8 s.
      float time = (1 - movePoint) * MoveDuration;

      while (time < MoveDuration)
      {
        time += Time.deltaTime;
        if (time >= MoveDuration) time = MoveDuration;

        float point = 1 - (time / MoveDuration);
        movePoint = point;

        pos.x = Mathf.Lerp(StartPoint.x, UpgradePoint.x, MoveCurveX.Evaluate(point));
        pos.y = Mathf.Lerp(StartPoint.y, UpgradePoint.y, MoveCurveY.Evaluate(point));
        pos.z = Mathf.Lerp(StartPoint.z, UpgradePoint.z, MoveCurveZ.Evaluate(point));
        transform.position = pos;
        transform.rotation = Quaternion.Lerp(sRot, tRot, RotationCurve.Evaluate(point));
        yield return new WaitForEndOfFrame();
      }

      // Reached only when the loop completes; if MoveToFront interrupts, the bit stays set.
      CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.UnsetBit(eCanSwing.NoCharacterMenu);
    }
  }
}
