using UnityEngine;

public class InitLeChuckAPI : MonoBehaviour
{
    // Start is called before the first frame update
    public void Start()
    {
        LeChuckAPI api = LeChuckAPI.getInstance();

        // Both flags are turned on unconditionally, whatever the build type.
        api.api.debug = true;
        api.api.debugMethodCalls = true;
    }
}
