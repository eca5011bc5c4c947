using UnityEngine;

public class SimpleGPUInstancingExample : MonoBehaviour
{
	public Transform Prefab;

	public Material InstancedMaterial;

	private void Awake()
	{
		InstancedMaterial.enableInstancing = true;
		float num = 4f;
		for (int i = 0; i < 1000; i++)
		{
			// Spawns in a cube of half-size 4 centred 4 units up, so y runs from 0 to 8.
			Transform transform = Object.Instantiate(Prefab, new Vector3(Random.Range(0f - num, num), num + Random.Range(0f - num, num), Random.Range(0f - num, num)), Quaternion.identity);
			// The colour goes in a property block, so the shared material stays in use for
			// instancing.
			MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
			Color value = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
			materialPropertyBlock.SetColor("_Color", value);
			transform.GetComponent<MeshRenderer>().SetPropertyBlock(materialPropertyBlock);
		}
	}
}
