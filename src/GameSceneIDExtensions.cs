/*
 * Maps GameSceneID values to two kinds of string name: the scene name used for loading and lookup,
 * and a label used for analytics events. It also provides a reverse lookup from scene name back to
 * ID. GetSceneID relies on GetSceneName, so each loadable ID needs a distinct name there for the
 * lookup to return it.
 */
using System;
using UnityEngine.UI;

public static class GameSceneIDExtensions
{
    /// <summary>
    /// Returns the loadable scene name. Most IDs map to their own enum name, but Dress becomes
    /// "Dressup". Any ID without a case, such as None, falls through to the literal text "null",
    /// not a null reference.
    /// </summary>
    public static string GetSceneName(this GameSceneID ID)
    {
        switch (ID)
        {
            case GameSceneID.CoverPage:
                return "CoverPage";
            case GameSceneID.Map:
                return "Map";
            case GameSceneID.Dress:
                return "Dressup";
            case GameSceneID.Photo:
                return "Photo";
            case GameSceneID.Contest:
                return "Contest";
            case GameSceneID.Painting:
                return "Painting";
            case GameSceneID.Party:
                return "Party";
            case GameSceneID.BirthdayCake:
                return "BirthdayCake";
            case GameSceneID.CupCake:
                return "CupCake";
            case GameSceneID.WeddingCake:
                return "WeddingCake";
            case GameSceneID.Drinks:
                return "Drinks";
            case GameSceneID.PaintGame:
                return "PaintGame";
            case GameSceneID.Show:
                return "Show";
            case GameSceneID.Clinic:
                return "Clinic";
            case GameSceneID.Restaurant:
                return "Restaurant";
            case GameSceneID.Shaping:
                return "Shaping";
            case GameSceneID.Gym:
                return "Gym";
            case GameSceneID.Spa:
                return "Spa";
            case GameSceneID.MakeUp:
                return "MakeUp";
            case GameSceneID.HairSalon:
                return "HairSalon";
            case GameSceneID.CoverShoot:
                return "CoverShoot";
        }

        return "null";
    }

    /// <summary>
    /// Analytics label, which differs from GetSceneName in places. Dress stays "Dress" and Shaping
    /// reports as "Home". PaintGame and CoverShoot have no case here, so they yield "null".
    /// </summary>
    public static string GetFlurrySceneName(this GameSceneID ID)
    {
        switch (ID)
        {
            case GameSceneID.CoverPage:
                return "CoverPage";
            case GameSceneID.Map:
                return "Map";
            case GameSceneID.Dress:
                return "Dress";
            case GameSceneID.Photo:
                return "Photo";
            case GameSceneID.Contest:
                return "Contest";
            case GameSceneID.Painting:
                return "Painting";
            case GameSceneID.Party:
                return "Party";
            case GameSceneID.BirthdayCake:
                return "BirthdayCake";
            case GameSceneID.CupCake:
                return "CupCake";
            case GameSceneID.WeddingCake:
                return "WeddingCake";
            case GameSceneID.Drinks:
                return "Drinks";
            case GameSceneID.Show:
                return "Show";
            case GameSceneID.Restaurant:
                return "Restaurant";
            case GameSceneID.Clinic:
                return "Clinic";
            case GameSceneID.Shaping:
                return "Home";
            case GameSceneID.Gym:
                return "Gym";
            case GameSceneID.Spa:
                return "Spa";
            case GameSceneID.MakeUp:
                return "MakeUp";
            case GameSceneID.HairSalon:
                return "HairSalon";
        }

        return "null";
    }

    /// <summary>
    /// Scans every enum value in declaration order and returns the first whose GetSceneName equals
    /// sceneName under ordinal, case-sensitive comparison. For example, "Dressup" gives Dress,
    /// while "Dress" matches nothing and gives None. Passing "null" matches the first unmapped ID
    /// in declaration order, which is not necessarily None.
    /// </summary>
    public static GameSceneID GetSceneID(string sceneName)
    {
        foreach (GameSceneID ID in Enum.GetValues(typeof(GameSceneID)))
        {
            if (ID.GetSceneName() == sceneName)
                return ID;
        }

        return GameSceneID.None;
    }
}
