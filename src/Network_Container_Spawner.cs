/*
 * Builds, at startup, an empty "NetworkContainers" object under this one, with child containers
 * for global users and device users, so spawned network objects can be grouped. _Script gives
 * other code access to the registered instance.
 */
using UnityEngine;

public class Network_Container_Spawner : MonoBehaviour
{
    public static Network_Container_Spawner _Script;

    public GameObject NetworkContainers;

    //User objects in the game world..
    public GameObject GlobalUserContainer;
    public GameObject NetworkCameraContainer;
    public GameObject DeviceUserContainer;


    private void OnEnable()
    {
        // Only the first enabled instance is stored; any other instance disables itself.
        if (_Script == null)
        {
            _Script = this;
        }
        else
        {
            enabled = false;
        }
    }

    void Awake()
    {
        // NetworkContainers must exist before the two children are parented to it.
        NetworkContainers = new GameObject();
        NetworkContainers.transform.SetParent(transform);
        NetworkContainers.name = "NetworkContainers";

        GlobalUserContainer = new GameObject();
        GlobalUserContainer.transform.SetParent(NetworkContainers.transform);
        GlobalUserContainer.name = "Network_Global_Users_Container";

        DeviceUserContainer = new GameObject();
        DeviceUserContainer.transform.SetParent(NetworkContainers.transform);
        DeviceUserContainer.name = "DeviceUserContainer";
    }

}
