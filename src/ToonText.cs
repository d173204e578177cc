using UnityEngine;

public class ToonText : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Writes the same string to this Text and to the Text on the first child, which must exist, so
    /// both layers stay in step.
    /// </summary>
    public void setText(string str)
    {
        gameObject.GetComponent<UnityEngine.UI.Text>().text = str;
        gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = str;
    }
}
