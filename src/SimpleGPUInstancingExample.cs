/*
 * On Awake, spawns 1000 prefab copies in an 8-unit cube centred at (0, 4, 0), so y runs 0–8. Each
 * copy gets a random colour through a MaterialPropertyBlock, so all copies keep the one
 * instancing-enabled material.
 */
using UnityEngine;

public class SimpleGPUInstancingExample : MonoBehaviour
{
	public Transform Prefab;

	public Material InstancedMaterial;

	private void Awake()
	{
		InstancedMaterial.enableInstancing = true;
		float halfSize = 4f;
		for (int i = 0; i < 1000; i++)
		{
			Transform instance = Object.Instantiate(Prefab, new Vector3(Random.Range(0f - halfSize, halfSize), halfSize + Random.Range(0f - halfSize, halfSize), Random.Range(0f - halfSize, halfSize)), Quaternion.identity);
			MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
			Color color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
			materialPropertyBlock.SetColor("_Color", color);
			instance.GetComponent<MeshRenderer>().SetPropertyBlock(materialPropertyBlock);
		}
	}
}
