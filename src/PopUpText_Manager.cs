/*
 * Shows floating "-amount" texts from a fixed array of Text objects used as a pool. ShowPopUpText
 * takes the first inactive object, fills in its text and color, moves it under this manager,
 * activates it and counts it. On every frame, ResetQue checks whether the count has reached the
 * array length. When it has, ResetQue hides every object and moves it back under the reference
 * parent. Start hides all objects first, so every one of them is free.
 */
using UnityEngine;
using UnityEngine.UI;
using MelvoLor.Utility;

public class PopUpText_Manager : MonoBehaviour
{
    PoolManager SpawningPool_Manager;

    public GameObject[] PopUpText_Objects;
    public int PopUpText_OutOfQue_Count = 0;
    public Transform PopUpText_Ref_Parent;
    // Start is called before the first frame update

    void Start()
    {
        // With no parent assigned, a PopUpText_Ref_Parent component must exist among the children,
        // or reading .transform on the null result throws.
        if(PopUpText_Ref_Parent == null)
        {
            PopUpText_Ref_Parent = GetComponentInChildren<PopUpText_Ref_Parent>().transform;
        }

        HidePopUpText_Objects();

        Put_PopUpText_In_ObjectPool();
    }

    // Update is called once per frame
    void Update()
    {
        ResetQue();
    }

    public void Put_PopUpText_In_ObjectPool()
    {
        for (int i = 0; i < PopUpText_Objects.Length; i++)
        {
             SpawningPool_Manager = GetComponent<PoolManager>();
        }
    }

    public void ShowPopUpText(float amount, Color colorValue)
    {
        // If every object is already active, the loop finds none and nothing is shown.
        foreach (var inActiveObject in PopUpText_Objects)
        {
            if (inActiveObject.activeInHierarchy == false)
            {
                inActiveObject.GetComponent<Text>().text = "-" + RemoveQuotes_Utility.RemoveQuotes(amount.ToString());
                inActiveObject.GetComponent<Text>().color = colorValue;

                PopUpText_OutOfQue_Count++;

                // Moving the object under this manager and activating it shows it.
                inActiveObject.transform.SetParent(transform);
                inActiveObject.SetActive(true);


                break;
            }


        }
    }

    public void ResetQue()
    {
        // Example: with 5 objects, the fifth show raises the count to 5, and the next frame hides
        // all five. Until then, shown texts stay visible.
        if(PopUpText_OutOfQue_Count == PopUpText_Objects.Length)
        {
            foreach(var activeObject in PopUpText_Objects)
            {
                if(activeObject.activeInHierarchy == true)
                {
                    activeObject.SetActive(false);

                    activeObject.transform.SetParent(PopUpText_Ref_Parent);
                }
            }
            // Reset after the loop, so the count is cleared even when no object is still active.
            PopUpText_OutOfQue_Count = 0;
        }
    }

    public void HidePopUpText_Objects()
    {
        foreach (var inActiveObject in PopUpText_Objects)
        {
            // Only active objects are moved back; inactive ones keep their current parent.
            if (inActiveObject.activeInHierarchy == true)
            {
                inActiveObject.transform.SetParent(PopUpText_Ref_Parent);
                inActiveObject.SetActive(false);
            }
        }
    }



}
