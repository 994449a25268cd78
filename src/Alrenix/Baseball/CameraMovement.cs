/*
 * Makes the main camera follow the ball. A component created lazily on the main camera reads its
 * settings from GameSettings, and each UpdateCamera call recomputes a target pose and moves the
 * camera a fraction of the way toward it. Camera height drives the pitch, the near clip plane, the
 * curved-world X bend and the easing speed: each maps height into a min–max range through a
 * settings curve. SetCameraToBall turns following on, and SetCameraToBase turns it off and snaps
 * back to the pose saved on first access. Easing is skipped while the NoCharacterMenu swing bit is
 * set, leaving the camera to CameraInstance's upgrade move.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

namespace Alrenix.Baseball
{
  public class CameraMovement : MonoBehaviour
  {
    public enum CameraVersion
    {
      Old,
      New
    }

    static CameraMovement instance;

    CameraVersion cameraVersion;
    AnimationCurve interpolationCurve;

    Vector3 startPos, startAngles;
    Vector3 targetPos, targetAngles;
    Vector3 targetOffset = new Vector3(0, 5.75f, -18f);
    Vector3 targetAngle = new Vector3(15, 0, 0);
    Vector3 targetMaxAngle = new Vector3(50, 0, 0);
    Transform target;
    Transform targetPivot;
    Transform targetPivotRotation;

    float lerpSpeed = 0.1f;
    float lerpSpeedMax = 0.1f;
    float lerpSpeedMinHeight = 0.1f;
    float lerpSpeedMaxHeight = 0.1f;
    float ballFollowRotationHeight;
    float ballFollowRotationMaxHeight;

    Vector3 activeTargetOffset;
    Vector3 activeTargetAngle;

    float nearClipMin;
    float nearClipMax;
    float nearClipMinHeight;
    float nearClipMaxHeight;

    float axisBendMin;
    float axisBendMax;
    float axisBendMinHeight;
    float axisBendMaxHeight;

    /// <summary>
    /// First access adds the component to Camera.main and runs Init, so Camera.main, GameSettings
    /// and Ball.Instance must be ready by then. The camera pose at that moment becomes the base
    /// pose.
    /// </summary>
    public static CameraMovement Instance
    {
      get
      {
        if (instance != null) return instance;

        instance = Camera.main.gameObject.AddComponent<CameraMovement>().Init();

        return instance;
      }
    }

    CameraMovement Init()
    {
      // This is set just before the check, so Init loads the alternate settings and the ball's two
      // pivots.
      cameraVersion = CameraVersion.New;

      if (cameraVersion == CameraVersion.Old)
      {
        targetPos = startPos = transform.position;
        targetAngles = startAngles = transform.eulerAngles;
        targetOffset = GameSettings.CameraProperties.ballFollowOffset;
        activeTargetAngle = targetAngle = GameSettings.CameraProperties.ballFollowRotation;
        targetMaxAngle = GameSettings.CameraProperties.ballFollowMaxRotation;
        lerpSpeed = GameSettings.CameraProperties.cameraLerpSpeed;
        ballFollowRotationHeight = GameSettings.CameraProperties.ballFollowRotationHeight;
        ballFollowRotationMaxHeight = GameSettings.CameraProperties.ballFollowRotationMaxHeight;

        nearClipMin = GameSettings.CameraProperties.nearClipMin;
        nearClipMax = GameSettings.CameraProperties.nearClipMax;
        nearClipMinHeight = GameSettings.CameraProperties.nearClipMinHeight;
        nearClipMaxHeight = GameSettings.CameraProperties.nearClipMaxHeight;
      }
      else
      {
        targetPos = startPos = transform.position;
        targetAngles = startAngles = transform.eulerAngles;
        interpolationCurve = GameSettings.CameraPropertiesAlternate.interpolationCurve;
        targetOffset = GameSettings.CameraPropertiesAlternate.ballFollowOffset;
        activeTargetAngle = targetAngle = GameSettings.CameraPropertiesAlternate.ballFollowRotation;
        targetMaxAngle = GameSettings.CameraPropertiesAlternate.ballFollowMaxRotation;
        lerpSpeed = GameSettings.CameraPropertiesAlternate.cameraLerpSpeed;
        lerpSpeedMax = GameSettings.CameraPropertiesAlternate.cameraLerpSpeedMax;
        lerpSpeedMinHeight = GameSettings.CameraPropertiesAlternate.cameraLerpSpeedMinHeight;
        lerpSpeedMaxHeight = GameSettings.CameraPropertiesAlternate.cameraLerpSpeedMaxHeight;
        ballFollowRotationHeight = GameSettings.CameraPropertiesAlternate.ballFollowRotationHeight;
        ballFollowRotationMaxHeight = GameSettings.CameraPropertiesAlternate.ballFollowRotationMaxHeight;

        nearClipMin = GameSettings.CameraPropertiesAlternate.nearClipMin;
        nearClipMax = GameSettings.CameraPropertiesAlternate.nearClipMax;
        nearClipMinHeight = GameSettings.CameraPropertiesAlternate.nearClipMinHeight;
        nearClipMaxHeight = GameSettings.CameraPropertiesAlternate.nearClipMaxHeight;

        axisBendMin = GameSettings.CameraPropertiesAlternate.axisBendMin;
        axisBendMax = GameSettings.CameraPropertiesAlternate.axisBendMax;
        axisBendMinHeight = GameSettings.CameraPropertiesAlternate.axisBendMinHeight;
        axisBendMaxHeight = GameSettings.CameraPropertiesAlternate.axisBendMaxHeight;

        // UpdateCamera moves and rotates these ball pivots, then reads the follow position back
        // from targetPivot.
        targetPivot = Ball.Instance.cameraPivot;
        targetPivotRotation = Ball.Instance.cameraRotationPivot;
      }
      return this;
    }

    /// <summary>
    /// offset is added to the pivot's world position. The target pose changes only while a target
    /// is set, but the clip plane and bend update on every call.
    /// </summary>
    public void UpdateCamera(Vector3 offset)
    {
      if (cameraVersion == CameraVersion.Old)
      {
        if (target != null)
        {
          targetPos = target.transform.position + targetOffset;
          activeTargetAngle.x = Mathf.Lerp(targetAngle.x, targetMaxAngle.x,
            Mathf.InverseLerp(ballFollowRotationHeight, ballFollowRotationMaxHeight, transform.position.y));
          targetAngles = activeTargetAngle;
        }

        Camera.main.nearClipPlane = Mathf.Lerp(nearClipMin, nearClipMax,
          Mathf.InverseLerp(nearClipMinHeight, nearClipMaxHeight, transform.position.y));

        LerpMovement();
      }
      else
      {
        if (target != null)
        {
          activeTargetOffset = this.targetOffset;

          // Pitch from height: with rotation heights 10 and 30 and camera y 20, InverseLerp gives
          // 0.5, and a linear curve maps angles 15 and 50 to 32.5. Only x changes, so y and z keep
          // the configured rotation.
          activeTargetAngle.x = Mathf.Lerp(targetAngle.x, targetMaxAngle.x,
            interpolationCurve.Evaluate(Mathf.InverseLerp(ballFollowRotationHeight, ballFollowRotationMaxHeight, transform.position.y)));
          targetAngles = activeTargetAngle;

          targetPivot.localPosition = activeTargetOffset;
          targetPivotRotation.eulerAngles = targetAngles;

          targetPos = targetPivot.position + offset;
        }

        // InverseLerp clamps to 0..1, so heights outside the range hold the curve's end values.
        Camera.main.nearClipPlane = Mathf.Lerp(nearClipMin, nearClipMax,
          interpolationCurve.Evaluate(Mathf.InverseLerp(nearClipMinHeight, nearClipMaxHeight, transform.position.y)));

        // Writes the global X bend on the CurvedWorld controller, so bending grows or shrinks with
        // camera height.
        CurvedWorld_Controller.get._V_CW_Bend_X = Mathf.Lerp(axisBendMin, axisBendMax,
          interpolationCurve.Evaluate(Mathf.InverseLerp(axisBendMinHeight, axisBendMaxHeight, transform.position.y)));

        LerpMovement();
      }
    }

    void LerpMovement()
    {
      // Returns early while CameraInstance moves the camera, so the two never write the transform
      // in the same frame.
      if (CharacterManager.Instance.CanSwing.GetBit(eCanSwing.NoCharacterMenu)) return;

      if (cameraVersion == CameraVersion.Old)
      {
        transform.position = Vector3.Lerp(transform.position, targetPos, lerpSpeed);
        transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, targetAngles, lerpSpeed);
      }
      else
      {
        // Speed rises from lerpSpeed toward lerpSpeedMax as the camera climbs.
        var heightLerpSpeed = Mathf.Lerp(lerpSpeed, lerpSpeedMax, interpolationCurve.Evaluate(Mathf.InverseLerp(lerpSpeedMinHeight, lerpSpeedMaxHeight, transform.position.y)));
        // Each call covers a fixed fraction of the remaining gap, not scaled by frame time. At 0.1
        // a 10-unit gap becomes 9, then 8.1, so the camera approaches the target without exactly
        // reaching it.
        transform.position = Vector3.Lerp(transform.position, targetPos, heightLerpSpeed);
        // Euler angles are blended component by component.
        transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, targetAngles, heightLerpSpeed);
      }
    }

    /// <summary>
    /// Resetting targetPos and targetAngles as well keeps later lerps from pulling the camera away
    /// from the base pose.
    /// </summary>
    public void SetCameraToBase()
    {
      target = null;
      transform.position = targetPos = startPos;
      transform.eulerAngles = targetAngles = startAngles;
    }

    /// <summary>
    /// In the New path only whether target is null matters; the follow position comes from
    /// targetPivot.
    /// </summary>
    public void SetCameraToBall()
    {
      target = Ball.Instance.transform;
    }
  }
}
