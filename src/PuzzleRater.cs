/*
 * Shows a rating panel each time the game reports a finished level, and remembers that level's
 * name. The thumbs handlers raise a static rating event with +1 or -1 and then hide the panel
 * again. The component listens for level completion only while it is enabled.
 */
using UnityEngine;

public class PuzzleRater : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners such as SessionManager can subscribe without a reference to the rater;
    /// when nobody is subscribed, a rating is dropped.
    /// </summary>
    public static event System.EventHandler<LevelRatedEventArgs> LevelRated;

    private string levelName;
    public GameObject display;

    public bool Visible
    {
        get { return display.active; }
    }

    void OnEnable()
    {
        GameController.LevelCompleted += OnLevelCompleted;
    }

    void OnDisable()
    {
        GameController.LevelCompleted -= OnLevelCompleted;
    }

    private void ThumbsUpButtonPressed()
    {
        SendRating(1);
    }

    private void ThumbsDownButtonPressed()
    {
        SendRating(-1);
    }

    private void OnLevelCompleted(object sender, LevelCompletedEventArgs e)
    {
        levelName = e.LevelName;
        Show();
    }

    private void SendRating(int rating)
    {
        // A rating given before any level has completed carries a null level name.
        if (LevelRated != null)
        {
            LevelRated(this, new LevelRatedEventArgs(levelName, rating));
        }
        Hide();
    }

    private void Show()
    {
        display.SetActiveRecursively(true);
    }

    private void Hide()
    {
        display.SetActiveRecursively(false);
    }
}
