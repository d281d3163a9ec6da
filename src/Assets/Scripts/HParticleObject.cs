/*
 * Once, in Start, sets the sorting layer and order of every particle renderer under this object,
 * including inactive ones.
 */
using UnityEngine;

public class HParticleObject : MonoBehaviour
{
    // 오브젝트 아래 붙어있는 모든 자식 중 ParticleSystem을 찾아 적용한다.
    public string SortingLayerName;
    /// <summary>
    /// Value written to each particle renderer's sortingOrder, which sets its draw order within the
    /// layer.
    /// </summary>
    public int SortingLayerOrder;

	void Start()
	{
        ParticleSystem[] arrParticleSystem = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        
		if (arrParticleSystem != null)
        {	
            for(int i=0; i<arrParticleSystem.Length; ++i)
            {
				Renderer r = arrParticleSystem[i].GetComponent<Renderer>();
				r.sortingLayerName = SortingLayerName;
            	r.sortingOrder = SortingLayerOrder;
            }
        }
	}
}
