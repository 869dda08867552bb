/*
 * Sets up the level's scoring and reads it back. ConfigureScore fills the ScoreConfig's
 * satisfaction target and three targets through the two Goal overloads, which nest: the inner one
 * sets a target's type and returns its details, and the outer one fills those details. AddScore
 * builds the HUD and the score screen and keeps the results panel in Results. PrintResults writes
 * that panel's state to the console, so AddScore must run before it.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.UI;
using PoolPartyPanic.Assets.Scripts.UI.ScoreScreenScripts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's goals and results: the ScoreConfig (a satisfaction target and three targets), the
/// HUD and the score screen with its results panel, as the scene holds them, with blank sprites.
/// </summary>
public static partial class Level
{
    /// <summary>
    /// Null until AddScore sets it; PrintResults dereferences it without a check.
    /// </summary>
    public static ScoreScreenResultsPanel Results { get; private set; }

    static partial void ConfigureScore(SceneConfig config)
    {
        var score = config.ScoreConfig;
        // The satisfaction target is already a BaseTarget, so only the outer overload applies. At
        // 50 with HAVE_MINIMUM_INCLUDING_AMOUNT, exactly 50 counts as reached.
        Goal(score.SatisfactionTarget, TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT, 50,
            "Guests {current}% satisfied, {amount}% needed", "Only {current}% satisfied, {amount}% needed");
        // The outer Goal returns the same BaseTarget, so CheckLessThanAtEndOfDay lands on
        // Target1's details. With amount 3, the goal holds for 0 to 2 burned guests.
        Goal(Goal(score.Target1, TargetType.GUESTS_BURNED), TargetCompletionType.HAVE_LESS_THAN, 3,
            "Fewer than {amount} guests burned", "{current} guests burned").CheckLessThanAtEndOfDay = true;
        Goal(Goal(score.Target2, TargetType.SLIDE_TIMES_USED), TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT, 2,
            "The slide was used {current} times", "The slide was used {current} of {amount} times");
        Goal(Goal(score.Target3, TargetType.TOWEL_TIMES_USED), TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT, 5,
            "The towel was used {current} times", "The towel was used {current} of {amount} times");
    }

    static partial void AddScore(SceneConfig config)
    {
        Hud();
        Results = ScoreScreen();
    }

    static partial void PrintResults()
    {
        Console.WriteLine("Score screen ({0}): satisfaction {1} \"{2}\"", Results.gameObject.activeSelf ? "shown" : "hidden",
            Results.SatisfactionValue.text, Results.SatisfactionTargetText.text);
        // Pairs each star with its text so the three targets print alike; a star without a sprite
        // prints "no star".
        foreach (var (star, text) in new[] { (Results.Target1Star, Results.Target1Text), (Results.Target2Star, Results.Target2Text),
                     (Results.Target3Star, Results.Target3Text) })
            Console.WriteLine("  {0}: \"{1}\"", star.sprite != null ? star.sprite.name : "no star", text.text);
        // Passing true also searches inactive children, which matters because the panel starts
        // inactive. The return button is the only Button the score screen creates, so index 0 is
        // that button.
        Console.WriteLine("  return button usable: {0}", Results.GetComponentsInChildren<Button>(true)[0].interactable);
    }

    /// <summary>
    /// Returns the target's details so that a call to this overload can be passed straight into the
    /// other one.
    /// </summary>
    private static BaseTarget Goal(Target target, TargetType type)
    {
        target.TargetType = type;
        return target.TargetDetails;
    }

    private static BaseTarget Goal(BaseTarget goal, TargetCompletionType type, float amount, string completed, string failed)
    {
        goal.TargetCompletionType = type;
        goal.Amount = amount;
        goal.TargetCompletedText = completed;
        goal.TargetFailedText = failed;
        return goal;
    }

    /// <summary>The HUD, whose satisfaction the goals read.</summary>
    public static HudScreen Hud() => new GameObject("HUD").AddComponent<HudScreen>();

    /// <summary>
    /// The score screen with its results panel, hidden until the day ends: the three stars with
    /// their texts, the satisfaction text, slider (with its fill), value and face, the threshold
    /// and the return button.
    /// </summary>
    public static ScoreScreenResultsPanel ScoreScreen()
    {
        var screen = new GameObject("ScoreScreen").AddComponent<ScoreScreen>();
        var panelObject = UiChild("ResultsPanel", screen.transform);
        // Starts hidden; PrintResults reports through activeSelf whether anything has shown it
        // since.
        panelObject.SetActive(false);
        var panel = panelObject.AddComponent<ScoreScreenResultsPanel>();
        // The screen and the panel point at each other through private fields. GetField returns
        // null for a misspelled name, and SetValue on null then throws.
        Serialized(screen, "_resultsPanel", panel);
        Serialized(panel, "_scoreScreen", screen);
        Serialized(panel, "_returnToMainMenuButton", UiChild("ReturnButton", panel.transform).AddComponent<Button>());

        panel.StarTargetNotYetCompleted = Placeholder<Sprite>("Star not yet completed");
        panel.StarTargetCompleted = Placeholder<Sprite>("Star completed");
        panel.StarAlreadyCompleted = Placeholder<Sprite>("Star already completed");
        panel.Target1Star = Ui<Image>("Target1Star", panel.transform);
        panel.Target1Text = Ui<Text>("Target1Text", panel.transform);
        panel.Target2Star = Ui<Image>("Target2Star", panel.transform);
        panel.Target2Text = Ui<Text>("Target2Text", panel.transform);
        panel.Target3Star = Ui<Image>("Target3Star", panel.transform);
        panel.Target3Text = Ui<Text>("Target3Text", panel.transform);
        // Every star starts with the not-yet-completed sprite, so that name prints until the panel
        // swaps it.
        foreach (var star in new[] { panel.Target1Star, panel.Target2Star, panel.Target3Star })
            star.sprite = panel.StarTargetNotYetCompleted;

        panel.SatisfactionTargetText = Ui<Text>("SatisfactionTargetText", panel.transform);
        panel.SatisfactionSlider = Ui<Slider>("SatisfactionSlider", panel.transform);
        // The cast holds because UiChild gives every UI child a RectTransform.
        panel.SatisfactionSlider.fillRect = (RectTransform)Ui<Image>("Fill", panel.SatisfactionSlider.transform).transform;
        panel.SatisfactionValue = Ui<Text>("SatisfactionValue", panel.transform);
        // Face and Threshold sit under the slider, not the panel, like Fill.
        panel.SatisfactionFace = (RectTransform)Ui<Image>("Face", panel.SatisfactionSlider.transform).transform;
        panel.SliderGraphic.SadFace = Placeholder<Sprite>("Sad face");
        panel.SliderGraphic.AverageFace = Placeholder<Sprite>("Average face");
        panel.SliderGraphic.HappyFace = Placeholder<Sprite>("Happy face");
        panel.Threshold = Ui<Image>("Threshold", panel.SatisfactionSlider.transform);
        return panel;
    }

    private static GameObject UiChild(string name, Transform parent)
    {
        var go = new GameObject(name);
        // Adding a RectTransform replaces the object's Transform. It is done before parenting so
        // that SetParent keeps the RectTransform's local values.
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    private static T Ui<T>(string name, Transform parent) where T : Component => UiChild(name, parent).AddComponent<T>();

    /// <summary>
    /// A bare named object such as a Sprite, whose name is the only thing PrintResults shows.
    /// </summary>
    private static T Placeholder<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>Sets a private [SerializeField], as the scene holds it.</summary>
    private static void Serialized(object component, string field, object value) =>
        component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(component, value);
}
