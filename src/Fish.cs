using UnityEngine;

/// <summary>
/// Sits on each fish model; Player sets Started when the fish loses a life, which blinks the
/// model for one second.
/// </summary>
public class Fish : MonoBehaviour
{
    public bool Started;

    private float blinkTime;
    private Renderer rend;

    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if(!Started)
            return;
        blinkTime += Time.deltaTime;
        // Switches the model off and on every 0.1 seconds, then leaves it on once the second is over.
        if(blinkTime >= 1f)
        {
            blinkTime = 0;
            Started = false;
            rend.enabled = true;
        }
        else
        {
            rend.enabled = (int)(blinkTime * 10) % 2 == 1;
        }
    }
}
