/*
 * Marks an obstacle that the player can hit once and removes it once it has fallen behind.
 * setPlayer must be called before the first Update.
 */
using UnityEngine;

public class SeaObject : MonoBehaviour
{
    private GameObject player;
    private float cnt;
    public int size = 1;
    private bool alreadyCollided;

    public bool isAlreadyCollided()
    {
        return alreadyCollided;
    }

    public void setAlreadyCollided(bool val)
    {
        alreadyCollided = val;
    }

    public void setPlayer(GameObject val)
    {
        player = val;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        cnt += Time.deltaTime;
        // About once per second the object is destroyed if it lies more than 10 units behind the
        // player along z.
        if(cnt>1){
            cnt = 0;
            if(transform.position.z-player.transform.position.z < -10){
                Destroy(this.gameObject);
                Debug.Log("Unused object destroyed");
            }
        }
    }
}
