/*
 * Draws a one-pixel-high UI line from a fixed screen point to the on-screen position of a face
 * bone on the template model. OnEnable picks the bone path and start point by part, chooses the
 * side from the template's x scale, and finds the bone transform. Update then projects the bone
 * through DeformUI's camera every frame. It rotates and stretches the line toward it, or collapses
 * the line to zero length when the stage is turned too far.
 */
using UnityEngine;

public class GenerateLine : MonoBehaviour
{
    public AutoEditPartType mPart;
    private string mBoneName;
    private Transform mTranBone;
    public RectTransform mLine;
    private Vector3 startPos;
    private Vector3 endPos;
    private bool showLine;
    void OnEnable()
    {
        // Starts collapsed so no stale length shows before the first Update.
        mLine.sizeDelta = new Vector2(0f, 1f);
        // An x scale of exactly 1 selects one side's bone; any other value, such as -1, selects
        // the other side's bone.
        float mirror = ModelDataManager.Instance.mLowGeometryTemplate.transform.localScale.x;

        switch (mPart)
        {
            case AutoEditPartType.EyeCorner://inner eyecorner
                {
                    if(mirror == 1f)
                        mBoneName = "Reference/Hips/Spine/chestmid/UPChest/Neck/Head/head_M_scale/face_eye_Rt_joint0/face_eyeLids_Rt_joint2";
                    else
                        mBoneName = "Reference/Hips/Spine/chestmid/UPChest/Neck/Head/head_M_scale/face_eye_Lf_joint0/face_eyeLids_Lf_joint2";

                    // Start points are fixed screen-pixel coordinates, compared directly with the
                    // projected bone position.
                    startPos = new Vector3(1050f, 555f, 0f);
                }
                break;

            case AutoEditPartType.AppleMuscle://apple muscle
                {
                    if (mirror == 1f)
                        mBoneName = "Reference/Hips/Spine/chestmid/UPChest/Neck/Head/head_M_scale/face_L_check_Bone002";
                    else
                        mBoneName = "Reference/Hips/Spine/chestmid/UPChest/Neck/Head/head_M_scale/face_R_check_Bone002";

                    startPos = new Vector3(1690f, 435f, 0f);
                }
                break;

            case AutoEditPartType.DecreePattern://decrepitude line
                {
                    if (mirror == 1f)
                        mBoneName = "Reference/Hips/Spine/chestmid/UPChest/Neck/Head/head_M_scale/face_mouthLip_joint0/face_mouthLip_Rt_joint1";
                    else
                        mBoneName = "Reference/Hips/Spine/chestmid/UPChest/Neck/Head/head_M_scale/face_mouthLip_joint0/face_mouthLip_Lf_joint1";

                    startPos = new Vector3(1307f, 323f, 0f);
                }
                break;

            case AutoEditPartType.MandibularLine://Mandibular line
                {
                    if (mirror == 1f)
                        mBoneName = "Reference/Hips/Spine/chestmid/UPChest/Neck/Head/head_M_scale/face_chin_Lf_joint03";
                    else
                        mBoneName = "Reference/Hips/Spine/chestmid/UPChest/Neck/Head/head_M_scale/face_chin_Rt_joint03";

                    startPos = new Vector3(1562f, 253f, 0f);
                }
                break;
        }
        // Find resolves the slash-separated path relative to the template root.
        mTranBone = ModelDataManager.Instance.mLowGeometryTemplate.transform.Find(mBoneName);
    }

    private void OnDisable()
    {
        mLine.sizeDelta = new Vector2(0f, 1f);
    }

    void Update()
    {
        int width = DeformUI.Instance.m_RemajiAfterCamera.pixelWidth;
        Vector3 boneScreenPos = DeformUI.Instance.m_RemajiAfterCamera.WorldToScreenPoint(mTranBone.position);
        // Converts the camera's pixel x into screen x by aligning the camera's right edge with the
        // screen's right edge. With Screen.width 1920, pixelWidth 960 and the bone at camera x
        // 480, endPos.x is 1920 + 480 - 960 = 1440.
        endPos = new Vector2(Screen.width + (boneScreenPos.x - width), boneScreenPos.y);
        float yaw = ActiveScene.Instance.Stage.transform.localRotation.eulerAngles.y;
        // The line shows only while the stage yaw is within 50 degrees either side of zero, so 30
        // or 320 show it and 90 hides it.
        if ((yaw >= 0 && yaw <= 50) || (yaw >= 310 && yaw <= 360))
            showLine = true;
        else
            showLine = false;
        if (showLine)
        {
            Vector2 vector = endPos - startPos;
            // Signed, so a bone below the label turns the line downward.
            float angle = Vector2.SignedAngle(new Vector2(1f, 0f), vector);
            mLine.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
            // Length in pixels is the straight distance, so (1050, 555) to (1440, 555) gives 390.
            mLine.sizeDelta = new Vector2(Vector2.Distance(startPos, endPos), 1f);
        }
        else
        {
            mLine.sizeDelta = new Vector2(0f, 1f);
        }
    }
}
