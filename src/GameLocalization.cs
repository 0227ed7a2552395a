/*
 * Text lookup runs through Get, which reads one static dictionary built when the class is first
 * used and never changed afterwards. The language fields are plain settable values alongside it.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts by key. Only English is written; every language reads it, and a missing key
/// reads as the key itself.
/// </summary>
public static class GameLocalization
{
    public static string language { get; set; } = "language_en";
    public static bool localizationHasBeenSet { get; set; }

    /// <summary>
    /// Keys must be unique: a repeated key makes the initializer throw, which fails the class's
    /// type initialization and every later call into it.
    /// </summary>
    static readonly Dictionary<string, string> English = new Dictionary<string, string> {
        { "txt_story_1_mentor_1", "Welcome to the city! I'm your coach." },
        { "txt_story_1_mentor_2", "Let's pick an outfit first. Tap the dress shop!" },
        { "txt_story_1_mentor_3", "Your photo is on your phone. Your fans love it!" },
        { "txt_story_1_mentor_4", "Stars bring you new fans. Keep going!" },
        { "txt_story_1_mentor_5", "You look great. Now let's put on a show!" },
        { "txt_story_1_mentor_6", "This is the leaderboard. Climb it with more fans!" },
        { "txt_story_1_mentor_7", "Drag the map to explore the whole city." },
        { "txt_story_2_student_1", "Coach, I want to dance even better!" },
        { "txt_story_2_mentor_2", "Then let's get fit at the gym." },
        { "txt_story_3_mentor_1", "You moved up the leaderboard. Well done!" },
        { "txt_story_4_student_1", "I'm in a new league!" },
        { "txt_story_4_menter_2", "Stars eat well. Let's visit the restaurant." },
        { "txt_story_4_student_3", "Great idea, I'm hungry!" },
        { "txt_story_4_menter_4", "Follow me!" },
        { "txt_story_5_menter_1", "A new look for the next show? Try some make-up." },
        { "txt_story_6_menter_1", "Another great show! Your fans want more." },
        { "txt_prompt_title_info", "Info" },
        { "txt_prompt_button_ok", "OK" },
        { "txt_prompt_button_cancel", "Cancel" },
        { "txt_permission_open_settings", "Settings" },
        { "txt_permission_rationale_pick_from_gallery", "Allow access to your photos to pick a picture." },
        { "txt_mobile_likes", "likes" },
    };

    /// <summary>
    /// Get("txt_prompt_button_ok") returns "OK". An unlisted key such as "txt_unknown" returns
    /// "txt_unknown" itself, so missing entries show as their key.
    /// </summary>
    public static string Get(string key)
    {
        string text;
        // The null check comes first because TryGetValue throws on a null key; Get(null) therefore
        // returns null.
        return key != null && English.TryGetValue(key, out text) ? text : key;
    }
}
