/*
 * Keeps a hole's setup values and pauses, resumes or destroys the cloth flag found on it or
 * beneath it.
 */
using UnityEngine;

public class HoleController : MonoBehaviour, IPausable
{
    public GameObject level;
    public Transform startPoint;
    public string displayName;
    public int par;
    
    private InteractiveCloth flag;
    
    void Awake()
    {
        // Stays null when no InteractiveCloth exists here or in children, so each method below
        // then does nothing.
        flag = GetComponentInChildren<InteractiveCloth>();
    }
    
    public void Pause()
    {
        if (flag != null)
        {
            flag.enabled = false;
        }
    }
    
    public void Resume()
    {
        if (flag != null)
        {
            flag.enabled = true;
        }
    }
    
    public void DestroyFlag()
    { 
        if (flag != null)
        {
            flag.enabled = false;
            Destroy(flag.gameObject);
        }
    }
}
