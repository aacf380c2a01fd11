/*
 * Animator state hook that finds the story-end controller and skip button by name on entry, then
 * reports the animation's end and hides the button on exit.
 */
using UnityEngine;

public class StoryEnd : StateMachineBehaviour
{
    public StoryEndController storyEndController;
    public GameObject skipbutton;
    
    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        storyEndController = GameObject.Find("Main_Panel").GetComponent<StoryEndController>();

        skipbutton = GameObject.Find("Skip Button");
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        storyEndController.animationEnded();
        // The button is looked up again on exit.
        skipbutton = GameObject.Find("Skip Button");
        skipbutton.SetActive(false);
    }
}
