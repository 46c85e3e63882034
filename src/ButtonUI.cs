/*
 * Holds a single Image reference for a UI button; nothing else.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ButtonUI : MonoBehaviour
{
    public Image image;
   
}
