/*
 * Finds the phone popup's two buttons by scene object name. Each closes the popup through
 * BagPopBase, then calls success or failure on a new Mission15 instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class M15PopPhone : MonoBehaviour
{
    private void Start()
    {
        GameObject.Find("BlueButton").GetComponent<Button>().onClick.AddListener(Btn_Blue);
        GameObject.Find("YellowButton").GetComponent<Button>().onClick.AddListener(Btn_Yellow);
    }

    public void Btn_Blue()
    {
        GetComponent<BagPopBase>().Btn_Close();
        new Mission15().SuccActionCall();
    }

    public void Btn_Yellow()
    {
        GetComponent<BagPopBase>().Btn_Close();
        new Mission15().FailActionCall();
    }
}
