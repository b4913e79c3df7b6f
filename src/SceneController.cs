/*
 * Turns touches into two gestures: dragging from a skill item to aim and cast a skill, and swiping
 * elsewhere to pan the point the camera follows. Update sends each touch phase to TouchDown,
 * TouchMove or TouchUp. TouchDown binds the finger to either the skill role or the pan role. While
 * the skill finger moves, a particle preview and a collider object follow one of three screen
 * anchors. On lift, TouchUp posts the release events and destroys both objects. isSkillRelease
 * stays false from a cast until SKILL_RELEASE_END arrives, and no new preview is built in that
 * time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class SceneController : MonoBehaviour
{
    /// <summary>
    /// Assigned in OnEnable and cleared in OnDisable, so it points at whichever controller was
    /// enabled most recently.
    /// </summary>
    public static SceneController Instance;
    /// <summary>
    /// Together with worldRightLimit, this sets the x range targetObj is clamped to while panning;
    /// on devices with aspect below 1.5 the range grows by 1 unit on each side.
    /// </summary>
    public float worldLeftLimit;//??????????
    public Camera mainCamera;
    public float horizontalSpeed = 100f;//????????
    public float worldRightLimit = 20;//???????

    private bool mousePressStatus;
    /// <summary>
    /// Finger id of the panning touch; -1 means no finger is panning.
    /// </summary>
    private int touchFingerId = -1;
    /// <summary>
    /// Finger id of the touch that began on a skill item; -1 means no skill drag is active.
    /// </summary>
    private int skillFingerId = -1;
    /// <summary>
    /// Skill item found under the skill finger at touch-down; it supplies the id, offsets, collider
    /// shape and attack type used while aiming.
    /// </summary>
    private CombatSkillItem skillInfo;//??
    /// <summary>
    /// Current preview effect; created on the first qualifying move, replaced by
    /// RefreshSkillPreview, destroyed in TouchUp.
    /// </summary>
    private GameObject moveObject;
    /// <summary>
    /// Time of the last preview refresh; compared with curTime against duration in TouchMove.
    /// </summary>
    private float lastTime;
    private float curTime;
    private float skillCdTime;//??cd??

    /// <summary>
    /// Main duration of the preview's ParticleSystem, used both as the first wait and as the
    /// refresh interval.
    /// </summary>
    private float duration;//????

    public float verticalSpeed = 1f;//?????
    /// <summary>
    /// Blocks preview refreshes until AllowPreviewRefreshAfter has waited one duration after the
    /// preview was created.
    /// </summary>
    private bool allowPlay = false;//?????????

    /// <summary>
    /// Cleared when a skill is cast and set again by the SKILL_RELEASE_END event; while false,
    /// TouchMove creates no new preview.
    /// </summary>
    public bool isSkillRelease = true;//???????

    /// <summary>
    /// World point sent with SKILL_RELEASE. The Generate methods set it before adding the skill
    /// offset, and TouchMove then overwrites it with an anchor that includes the offset.
    /// </summary>
    private Vector3 targetPosition;

    /// <summary>
    /// Object built from the skillcollider resource, carrying a SkillController and a
    /// BoxCollider2D; it is created at most once per drag because the Generate methods build it
    /// only when it is null.
    /// </summary>
    private GameObject colliderObj;

    /// <summary>
    /// Start makes the camera follow this transform, so panning moves it rather than the camera.
    /// </summary>
    public Transform targetObj;

    private void OnEnable()
    {
        Instance = this;
        // The listener must be removed in OnDisable with the same handler, or the event manager
        // would keep calling a disabled controller.
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.SKILL_RELEASE_END, OnSKillReleaseEnd);
    }

    private void OnDisable()
    {
        Instance = null;
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.SKILL_RELEASE_END, OnSKillReleaseEnd);
    }

    /// <summary>
    /// Re-enables preview creation once whatever handles SKILL_RELEASE reports the cast is over.
    /// </summary>
    private void OnSKillReleaseEnd(object sender, EventArgs e)
    {
        isSkillRelease = true;
    }

    /// <summary>
    /// ?????????
    /// </summary>
    private float worldWidthOfScreen;

    /// <summary>
    /// ????????
    /// </summary>
    private float screenWidth;

    /// <summary>
    /// ???????????
    /// </summary>
    private bool paused;

    void Start()
    {
        // Visible world width of an orthographic camera is 2 × aspect × size; with size 5 and
        // aspect 16/9 that is about 17.78 units, and TouchMove uses it to turn pixels into world
        // units.
        worldWidthOfScreen = 2.0f * Camera.main.aspect * Camera.main.orthographicSize;
        screenWidth = Screen.width;
        lastTime = Time.time;
        mainCamera.transform.GetComponent<CameraMove>().SetCameraMode(CameraMode.FollowTarget_Point, targetObj);
    }

    /// <summary>
    /// Picks the first collider under the touch that has a CombatSkillItem. A touch on a skill
    /// binds the skill role if it is free. Any other touch binds the pan role if that is free. A
    /// touch on a skill while another skill finger is active gets neither role.
    /// </summary>
    void TouchDown(Vector3 touchPosition, int fingerId)
    {
        bool hasSkillInfo = false;
        CombatSkillItem skill = null;    
        Collider2D[] cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(touchPosition));
        foreach (Collider2D col in cols)
        {   

            skill = col.GetComponent<CombatSkillItem>();
            if (skill != null)
            {
                hasSkillInfo = true;
                break;
            }
        }

        //??????????
        if (skillFingerId < 0)
        {
            // With no skill drag in progress, every new touch drops the previous selection, so a
            // stale skill cannot be cast by a later drag.
            skillInfo = null;
        }
        if (hasSkillInfo)
        {
            if (skillFingerId < 0)
            {
                skillFingerId = fingerId;
                // Resets the refresh gate so the new drag waits for its own preview's duration.
                allowPlay = false;
                skillInfo = skill;
            }
        }
        else
        {
            if (touchFingerId < 0)
            {
                touchFingerId = fingerId;
            }
        }
    }

    /// <summary>
    /// Only the finger bound to a role does anything here. Freeing skillFingerId happens before the
    /// preview check, so a skill touch that never produced a preview just releases the finger.
    /// </summary>
    void TouchUp(int fingerId)
    {
        if (skillFingerId == fingerId)
        {
            skillFingerId = -1;
            if (moveObject != null && skillInfo != null)
            {
                // Lifting over a MagicArea collider cancels: SKILL_END is posted without
                // SKILL_RELEASE and isSkillRelease stays true.
                if (CanReleaseSkill())
                {
                    string skillId = skillInfo.GetSkillId();
                    // SKILL_RELEASE carries the skill id and the aim point, then SKILL_END closes
                    // the drag; isSkillRelease goes false until SKILL_RELEASE_END comes back.
                    Singleton<XJEventManager>.Instance.PostNotification(XJEventType.SKILL_RELEASE, this, new MagicSkillEventArgs(skillId, targetPosition));
                    Singleton<XJEventManager>.Instance.PostNotification(XJEventType.SKILL_END, this, EventArgs.Empty);
                    isSkillRelease = false;
                }
                else
                {
                    Singleton<XJEventManager>.Instance.PostNotification(XJEventType.SKILL_END, this, EventArgs.Empty);
                }
                allowPlay = false;
                // The preview wait of this drag must not allow the next drag's refresh.
                StopAllCoroutines();
                // Immediate destruction lets the next drag's TouchMove see moveObject as null at
                // once and build a fresh preview.
                DestroyImmediate(moveObject, true);
                moveObject = null;
                DestroyImmediate(colliderObj, true);
                colliderObj = null;
            } 
        }
        else if(touchFingerId == fingerId)
        {
            touchFingerId = -1;
        }
    }

    /// <summary>
    /// A skill finger updates the preview and a pan finger moves targetObj; the two checks are
    /// separate ifs, but TouchDown gives each finger only one role.
    /// </summary>
    void TouchMove(Vector3 touchPosition, float deltaPositionX, int fingerId)
    {
        if (skillFingerId == fingerId)
        {
            // Aiming is skipped while the pointer is over a MagicArea collider or the skill lacks
            // energy, so the preview stays where it was last placed.
            if (CanReleaseSkill())
            {
                //??????
                if (skillInfo != null && skillInfo.currentEnergyEnough)
                {
                    if (moveObject != null && allowPlay)
                    {
                        curTime = Time.time;
                        // Example: with duration 2 and the last refresh at time 10, a move at 11.5
                        // does nothing and a move at 12.1 rebuilds the preview and sets lastTime
                        // to 12.1.
                        if (curTime - lastTime >= duration)
                        {
                            RefreshSkillPreview();
                            lastTime = curTime;
                        }
                    }
                    if (moveObject == null && isSkillRelease)
                    {
                        // GenerateGroundSkillEffect sets moveObject, which is why the next line
                        // can read its ParticleSystem.
                        GenerateGroundSkillEffect();
                        duration = moveObject.GetComponent<ParticleSystem>().main.duration;
                        StartCoroutine(AllowPreviewRefreshAfter(duration));
                    }

                    if (moveObject != null)
                    {
                        Vector2 skillOffset = skillInfo.GetSkillOffset();
                        // Three anchors with z 10 as the distance from the camera. v1 follows the
                        // touch x at height/3.5. v2 is fixed at a quarter of the width and a third
                        // of the height. v3 is at a quarter of the width and 0.8 of the height. On
                        // 1920×1080 these are y ≈ 308.6, (480, 360) and (480, 864) pixels.
                        Vector3 v1 = mainCamera.ScreenToWorldPoint(new Vector3(touchPosition.x, Screen.height / 3.5f, 10f));
                        Vector3 v2 = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 4, Screen.height / 3f, 10f));
                        Vector3 v3 = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 4, Screen.height * 0.8f, 10f));

                        v1 = new Vector3(v1.x + skillOffset.x, v1.y + skillOffset.y, v1.z);
                        // All three anchors take v1's z, so they share one depth.
                        v2 = new Vector3(v2.x + skillOffset.x, v2.y + skillOffset.y, v1.z);
                        v3 = new Vector3(v3.x + skillOffset.x, v3.y + skillOffset.y, v1.z);

                        // The attack type decides the anchor. GroundSlideable tracks the finger's
                        // x. GroundNoSlideable stays at v2. GroundAndSkyNoSlideable jumps to v3
                        // when the touch is above 60% of screen height (above 648 px on a 1080 px
                        // screen), otherwise it uses v2. The collider goes to the same anchor
                        // without the skill offset.
                        switch (skillInfo.GetSkillAttackType())
                        {
                            case AttackType.GroundSlideable:
                                targetPosition = v1;
                                moveObject.transform.position = v1;
                                colliderObj.transform.position = mainCamera.ScreenToWorldPoint(new Vector3(touchPosition.x, Screen.height / 3.5f, 10f));
                                break;
                            case AttackType.GroundNoSlideable:
                                targetPosition = v2;
                                moveObject.transform.position = v2;
                                colliderObj.transform.position = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 4, Screen.height / 3f, 10f));
                                break;
                            case AttackType.GroundAndSkyNoSlideable:
                                if (touchPosition.y > Screen.height * 0.6f)
                                {
                                    targetPosition = v3;
                                    moveObject.transform.position = v3;
                                    colliderObj.transform.position = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 4, Screen.height * 0.8f, 10f));
                                }
                                else
                                {
                                    targetPosition = v2;
                                    moveObject.transform.position = v2;
                                    colliderObj.transform.position = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 4, Screen.height / 3, 10f));
                                }
                                break;
                        }
                    }
                }
            }
        }
        if (touchFingerId == fingerId)
        {
            float deltaMove = 0;
            // Converts the finger's pixel delta to world units and doubles it. Example: 100 px on
            // a 1920 px screen with a 17.78-unit view gives 2 × 100 × 17.78 / 1920 ≈ 1.85.
            // targetObj moves opposite to the finger.
            deltaMove = 2f * deltaPositionX * worldWidthOfScreen / screenWidth;
            targetObj.transform.position += new Vector3(-deltaMove, 0, 0);
            // The clamp also resets y and z to 0; the widest limits here, narrowed below.
            targetObj.transform.position = new Vector3(Mathf.Clamp(targetObj.transform.position.x, worldLeftLimit - 1f, worldRightLimit + 1f), 0, 0);
            // Example with limits 0 and 20: aspect below 1.5 allows x from -1 to 21, while wider
            // devices are held to 0 to 20.
            if (Utility.DeviceAspect < 1.5f)
            {
                targetObj.transform.position = new Vector3(Mathf.Clamp(targetObj.transform.position.x, worldLeftLimit - 1f, worldRightLimit + 1f), 0, 0);
            }
            else
            {
                targetObj.transform.position = new Vector3(Mathf.Clamp(targetObj.transform.position.x, worldLeftLimit, worldRightLimit), 0, 0);
            }
        }
    }

    void Update()
    {
        // Touches in the Stationary phase are not handled, so a resting finger keeps its role
        // until it ends or is canceled.
        for (int i = 0; i < Input.touchCount; i++)
        {
            var touch = Input.GetTouch(i);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    TouchDown(touch.position, touch.fingerId);
                    break;
                case TouchPhase.Moved:
                    TouchMove(touch.position, touch.deltaPosition.x, touch.fingerId);
                    break;
                case TouchPhase.Canceled:
                case TouchPhase.Ended:
                    TouchUp(touch.fingerId);
                    break;                    
            }
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        paused = focusStatus;
    }

    /// <summary>
    /// Hit-tests the point under Input.mousePosition and reports false when either of the first two
    /// colliders found is tagged MagicArea. It returns true when nothing is hit.
    /// </summary>
    private bool CanReleaseSkill()
    {
        Collider2D[] cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        if (cols.Length == 1)
        {
            if (cols[0].tag == "MagicArea")
            {
                return false;
            }
            else
                return true;
        }
        else if (cols.Length > 1)
        {
            if (cols[0].tag == "MagicArea" || cols[1].tag == "MagicArea")
            {
                return false;
            }
            else
                return true;
        }
        else
            return true;
    }

    /// <summary>
    /// ????????????
    /// </summary>
    private void RefreshSkillPreview()
    {
        // Destroy is deferred to the end of the frame, and moveObject is reassigned at once to the
        // new effect. The sky variant is used above 60% of screen height, the ground one below.
        // colliderObj is kept because it is not null.
        Destroy(moveObject);
        //????????????????
        if (Input.mousePosition.y > Screen.height * 0.6f)
        {
            GenerateSkySkillEffect();
        }
        else
        {
            GenerateGroundSkillEffect();
        }
    }

    /// <summary>
    /// Spawns the preview effect mapped from the skill id at the pointer's x and height/3.5,
    /// shifted by the skill offset. It also builds the collider object when the drag has none yet.
    /// </summary>
    private void GenerateGroundSkillEffect()
    {

        Vector2 skillOffset = skillInfo.GetSkillOffset();
        Vector2 colliderSize = skillInfo.GetSkillColliderSize();
        Vector2 colliderOffset = skillInfo.GetSkillColliderOffset();
        float colliderAngle = skillInfo.GetSkillColliderAngle();


        Vector3 position = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Screen.height / 3.5f, 10f));
        targetPosition = position;
        position = new Vector3(position.x + skillOffset.x, position.y + skillOffset.y, position.z);

        string skillId = skillInfo.GetSkillId();
        switch (skillId)
        {
            case "10000":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill1, position);
                break;
            case "10001":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill2, position);
                break;
            case "10002":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill3, position);
                break;
            case "10003":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill4, position);
                break;
            case "10004":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill5, position);
                break;
            case "10005":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill6, position);
                break;
            case "10006":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill7, position);
                break;
            case "10007":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill8, position);
                break;
            case "10008":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill9, position);
                break;
            case "10009":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill10, position);
                break;
            case "10010":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill11, position);
                break;
            case "10011":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill12, position);
                break;
            case "10012":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill13, position);
                break;
            case "10013":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill14, position);
                break;
            case "10014":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill15, position);
                break;
        }

        if (colliderObj == null)
        {
            colliderObj = Instantiate(Resources.Load("View/Common/skillcollider")) as GameObject;
            // The collider is placed at the pointer x plus the collider offset and rotated about z
            // by the skill's angle. Init hands it the skill's attack team type, then its box size
            // and offset are set.
            colliderObj.transform.position = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x + colliderOffset.x, Screen.height / 3.5f + colliderOffset.y, 10f));
            Quaternion q = Quaternion.identity;
            q.eulerAngles = new Vector3(0, 0, colliderAngle);
            colliderObj.transform.rotation = q;
            colliderObj.GetComponent<SkillController>().Init(skillInfo.GetSkillAttackTeamType());
            colliderObj.GetComponent<BoxCollider2D>().size = colliderSize;
            colliderObj.GetComponent<BoxCollider2D>().offset = colliderOffset;
        }

    }

    /// <summary>
    /// Same as the ground version, but the effect and the collider sit at 0.8 of screen height.
    /// </summary>
    private void GenerateSkySkillEffect()
    {

        Vector2 skillOffset = skillInfo.GetSkillOffset();
        Vector2 colliderSize = skillInfo.GetSkillColliderSize();
        Vector2 colliderOffset = skillInfo.GetSkillColliderOffset();
        float colliderAngle = skillInfo.GetSkillColliderAngle();


        Vector3 position = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Screen.height * 0.8f, 10f));
        targetPosition = position;
        position = new Vector3(position.x + skillOffset.x, position.y + skillOffset.y, position.z);

        string skillId = skillInfo.GetSkillId();
        switch (skillId)
        {
            case "10000":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill1, position);
                break;
            case "10001":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill2, position);
                break;
            case "10002":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill3, position);
                break;
            case "10003":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill4, position);
                break;
            case "10004":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill5, position);
                break;
            case "10005":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill6, position);
                break;
            case "10006":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill7, position);
                break;
            case "10007":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill8, position);
                break;
            case "10008":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill9, position);
                break;
            case "10009":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill10, position);
                break;
            case "10010":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill11, position);
                break;
            case "10011":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill12, position);
                break;
            case "10012":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill13, position);
                break;
            case "10013":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill14, position);
                break;
            case "10014":
                moveObject = ParticleManager.Instance.PlayEffect(ParticleType.Magic_skill15, position);
                break;
        }

        if (colliderObj == null)
        {
            colliderObj = Instantiate(Resources.Load("View/Common/skillcollider")) as GameObject;
            colliderObj.transform.position = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x + colliderOffset.x, Screen.height * 0.8f + colliderOffset.y, 10f));
            Quaternion q = Quaternion.identity;
            q.eulerAngles = new Vector3(0, 0, colliderAngle);
            colliderObj.transform.rotation = q;
            colliderObj.GetComponent<SkillController>().Init(skillInfo.GetSkillAttackTeamType());
            colliderObj.GetComponent<BoxCollider2D>().size = colliderSize;
            colliderObj.GetComponent<BoxCollider2D>().offset = colliderOffset;
        }
    }

    /// <summary>
    /// Opens the refresh gate after the given wait; StopAllCoroutines in TouchUp cancels it if the
    /// drag ends first.
    /// </summary>
    IEnumerator AllowPreviewRefreshAfter(float duration)
    {
        yield return Yielders.GetWaitForSeconds(duration);
        allowPlay = true;
    }

}
