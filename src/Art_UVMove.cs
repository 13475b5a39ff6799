/*
 * Each frame sets the material's main texture Y offset to Time.time times scrollSpeedY and keeps
 * its current X offset.
 */
using UnityEngine;

/// <summary>
/// 火焰UV
/// </summary>
public class Art_UVMove : MonoBehaviour
{
	public float scrollSpeedY;

	Material mat;
	Vector2 offset;

	void Start()
	{
        this.mat = GetComponent<Renderer>().material;
	}


	void Update()
	{
		offset.x = mat.mainTextureOffset.x;
		offset.y = Time.time * scrollSpeedY;
		mat.mainTextureOffset = offset;
	}
}
