/*
 * Reveals the end button when animationEnded is called; clicking it asks the story event
 * controller to end the chapter.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryEndController : MonoBehaviour{

    public bool ended = false;
    public Button endButton;

    public StoryEventController storyEventController;

    public void animationEnded() {
        endButton.gameObject.SetActive(true);
    }

    public void OnClickEndButton() {
        storyEventController.EndChapter();
    }
}
