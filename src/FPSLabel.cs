/*
 * Each frame, writes 1/deltaTime, rounded to a whole number, into the attached UILabel.
 */
using UnityEngine;

public class FPSLabel : MonoBehaviour
{
    private UILabel label;

    private void Start()
    {
        label = GetComponent<UILabel>();
    }

    private void Update()
    {
        label.text = (1.0f / Time.deltaTime).ToString("#");
    }
}
