/*
 * Blends a user face mesh toward a target one vertex by vertex, weighting each vertex by the part
 * mask textures sampled at its UV, then scaling that weight per part from the caller's dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BlendFaceModel : MonoBehaviour
{
	[System.Flags]
	public enum EBlendPartMask
	{
		None = 0,
		Face = 1 << 0,
		Eyebrow = 1 << 1,
		Eye = 1 << 2,
		Nose = 1 << 3,
		Mouth = 1 << 4,
		ALL = 0xff
	}

	public static BlendFaceModel Instance;

	public Texture2D[] mPartMaskTextures;

	void Awake() { Instance = this; }

	public void BlendRole(RoleJson targetRole, RoleJson userRole, ref RoleJson ret, Dictionary<EBlendPartMask, float> blendValueDic)
	{
		for ( int i=0; i<userRole.vertices.Length; i++ ) {
			Vector3 target = targetRole.vertices[i];
			Vector3 user = userRole.vertices[i];
			Vector2 uv = userRole.uv[i];

			EBlendPartMask curPart = EBlendPartMask.None;
			// The strongest mask red value sets both alpha and curPart; if every mask reads 0,
			// curPart stays None, so blendValueDic needs a None key.
			float alpha = GetAlpha(uv, EBlendPartMask.ALL, ref curPart);

			// 乘以比例
			alpha *= blendValueDic[curPart];
			Vector3 final = target * alpha + user * (1 - alpha);
			ret.vertices[i] = final;
		}
	}

	// 获取blend权重
	float GetAlpha(Vector2 uv, EBlendPartMask mask, ref EBlendPartMask part)
	{
		float alpha = 0f;
		for ( int i=0; i<mPartMaskTextures.Length; i++ ) {
			// Texture i corresponds to flag bit i, so mPartMaskTextures must follow the enum
			// order.
			int bitValue = 1 << i;
			if ( ( bitValue & (int)mask) != 0 ) {
				Texture2D mask_texture = mPartMaskTextures[i];

				int pixel_x = (int)(mask_texture.width * uv.x);
				int pixel_y = (int)(mask_texture.height * uv.y);
				Color needMask = mask_texture.GetPixel(pixel_x, pixel_y);

				if ( alpha < needMask.r ) {
					alpha = needMask.r;
					part = (EBlendPartMask)bitValue;
				}
			}
		}
		return alpha;
	}
}
