/*
 * Sets RobbieAnim parameters: the integer Expression and the Running flag, which nothing here
 * clears.
 */
using UnityEngine;

public class SFRobbieMood : MonoBehaviour {
    public Animator RobbieAnim; //animator for the robbie

    public void SetRobbieExpression(int expr)
        {
            RobbieAnim.SetInteger("Expression", expr);
        }

    public void SetRobbieRun()
    {
        RobbieAnim.SetBool("Running", true);
    }
}
