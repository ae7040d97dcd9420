/*
 * Steps through enemy groups: when the active group has no capsule colliders left under it, that
 * group is destroyed, and two seconds later the next group is activated and checkpointclear is
 * set.
 */
using UnityEngine;

public class enemysets : MonoBehaviour
{
    public int EnemyCollectionActive;
    public static bool checkpointclear=false;
    public GameObject[] enemyCollection;
	void Start () 
    {
        checkpointclear = false;
	}
	
	void Update () 
	{
        // Only indices 0 and 1 are checked, so once group 1 clears, index 2 is the last group
        // activated.
        if(EnemyCollectionActive <=1 && enemyCollection[EnemyCollectionActive].GetComponentsInChildren<CapsuleCollider>().Length ==0 &&enemyCollection[EnemyCollectionActive].activeSelf )
		{
            Destroy(enemyCollection[EnemyCollectionActive]);
            EnemyCollectionActive++;
            Invoke("setEnemyStatus",2);
		}
	}

    void setEnemyStatus()
    {
        enemyCollection[EnemyCollectionActive].SetActive(true);
        checkpointclear =true;
    }

}
