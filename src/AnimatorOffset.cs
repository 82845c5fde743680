/*
 * Sets the Animator's Offset and Speed floats once in Awake to random picks from the two ranges;
 * needs an Animator on this object.
 */
using TELLETOR.Utils;
using UnityEngine;

public class AnimatorOffset : MonoBehaviour
{
    private Animator animator;

    public MinMaxValue offset = new MinMaxValue(0.0f, 1.0f);
    public MinMaxValue speed = new MinMaxValue(0.8f, 1.0f);

    void Awake()
    {
        animator = GetComponent<Animator>();
        animator.SetFloat("Offset", offset.Random());
        animator.SetFloat("Speed", speed.Random());
    }
}
