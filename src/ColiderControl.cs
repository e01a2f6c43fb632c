/*
 * Makes ControlImage clickable while any 2D trigger overlaps this object's collider, and
 * unclickable when one leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColiderControl : MonoBehaviour
{
    public Image ControlImage;
    void OnTriggerEnter2D(Collider2D other) {
        ControlImage.raycastTarget = true;
        Debug.Log("true");
    }

    private void OnTriggerExit2D(Collider2D other) {
        ControlImage.raycastTarget = false;
        Debug.Log("false");
    }



}
