/*
 * Plays a timed elf sequence. Update adds up elapsed time, sets animator flags and the elf child's
 * visibility in stages, and destroys the object once Time4 is passed.
 */
using UnityEngine;

public class Elf : MonoBehaviour
{
    private Animator animator;
    private GameObject elf;
    public float Time1;
    public float Time2;
    public float Time3;
    public float Time4;

    private float time;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
        elf = transform.Find("elf").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        // With ascending thresholds the nesting picks the last stage passed. For example, with
        // Time1=1 to Time4=4, a time of 2.5 sets elf2 and hides the elf; below Time1 nothing
        // happens.
        if (time > Time1)
        {
            if (time > Time2)
            {
                if (time > Time3)
                {
                    if (time > Time4)
                    {
                        Destroy(this.gameObject);
                    }
                    else
                    {
                        animator.SetBool("elf3", true);
                        elf.SetActive(true);
                    }
                }
                else
                {
                    animator.SetBool("elf2", true);
                    elf.SetActive(false);
                }

            }
            else
            {
                elf.SetActive(true);
                animator.SetBool("elf1", true);
            }
        }
    }
}
