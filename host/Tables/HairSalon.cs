/*
 * Registers the HairSalon scene and its item prefabs. The root's HairSalonSceneManager gets one
 * tool bar per step, the colour and style grids, the hair panel and the colour sample. The
 * shampoo, shower and water-drop views share the Drops, FoamSlots and Foam objects built here.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class HostTables
{
    static void RegisterHairSalon()
    {
        SceneLoader.Scenes["HairSalon"] = () =>
        {
            var manager = Scene("HairSalon", typeof(HairSalonSceneManager)).GetComponent<HairSalonSceneManager>();
            GameObject root = manager.gameObject;
            // The UI camera is orthographic and sits at z -10 in front of the scene.
            var ui = Child(root, "Camera_UI", typeof(Camera)).GetComponent<Camera>();
            ui.orthographic = true;
            ui.transform.localPosition = new Vector3(0f, 0f, -10f);
            // The hair: ten hidden foam slots in a row across it, and "Foam" where the foam grows.
            GameObject slots = Child(root, "FoamSlots", typeof(Image)), drops = Child(root, "Drops"), foam = Child(root, "Foam");
            for (int i = 0; i < 10; i++)
            {
                var slot = Child(slots, "slot" + i, typeof(Image));
                // Slots run from x -1.35 (slot0) to 1.35 (slot9) in steps of 0.3. An alpha of 0
                // keeps them invisible.
                slot.transform.localPosition = new Vector3(-1.35f + 0.3f * i, 0f, 0f);
                slot.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            }
            // Seven drops, indexed 1 to 7, all share the single Drops object.
            for (int i = 1; i <= 7; i++)
            {
                var water = Child(root, "WaterDrop" + i, typeof(HairSalonWaterDropDownView)).GetComponent<HairSalonWaterDropDownView>();
                water.index = i;
                water.dropObj = drops;
            }
            // One tool bar per step (the tools right of the character); dye and comb use the hair panel.
            string[] steps = { "Shampo", "Shower", "Drier", "Bacteria", "Dye", "Comb" };
            manager.StepsUIs = new GameObject[steps.Length];
            for (int i = 0; i < steps.Length; i++)
            {
                manager.StepsUIs[i] = Child(root, "Step_" + steps[i]);
                // Only the first step's bar starts active. Bar index i matches steps[i], so Shampo
                // is at 0.
                manager.StepsUIs[i].SetActive(i == 0);
            }
            // The shampoo sits on the first bar at x 4. It spreads foam into FoamSlots using one
            // sprite loaded from Salon/foam.
            var shampoo = Child(manager.StepsUIs[0], "Shampoo", typeof(HairSalonShampooItemView), typeof(UIButtonTouchDownUpScaleView)).GetComponent<HairSalonShampooItemView>();
            shampoo.transform.localPosition = new Vector3(4f, 0f, 0f);
            shampoo.Trigger = Child(shampoo.gameObject, "Trigger");
            shampoo.FoamParent = slots;
            shampoo.sprites = new[] { Resources.Load<Sprite>("Salon/foam") };
            shampoo.dropObj = drops;
            var shower = Child(manager.StepsUIs[1], "Shower", typeof(Image), typeof(HairSalonShowerItemView)).GetComponent<HairSalonShowerItemView>();
            shower.transform.localPosition = new Vector3(4f, 0f, 0f);
            // The shower head starts hidden. Its Trigger hangs under the head, and its foam parent
            // is Foam rather than the slots.
            shower.TargetGameObject = Child(shower.gameObject, "ShowerHead");
            shower.TargetGameObject.SetActive(false);
            shower.Trigger = Child(shower.TargetGameObject, "Trigger");
            shower.FoamParent = foam;
            // The drier and bacteria steps have no tool view: their bar holds a next button.
            Child(manager.StepsUIs[2], "DrierNext", typeof(TallenorUIButtonView));
            Child(manager.StepsUIs[3], "BacteriaNext", typeof(TallenorUIButtonView));
            // The colour and style grids, and the hair panel (shown at the dye step) whose two tabs switch them.
            manager.mColorGrid = Child(root, "mColorGrid");
            manager.mHairTypeGrid = Child(root, "mHairTypeGrid");
            manager.mHairPanel = Child(root, "mHairPanel");
            // ColorTab points at the colour grid. StyleTab points at the style grid and is the one
            // flagged isNext.
            Child(manager.mHairPanel, "ColorTab", typeof(HairSalonNextPrevButtonView)).GetComponent<HairSalonNextPrevButtonView>().selfGrid = manager.mColorGrid;
            var styleTab = Child(manager.mHairPanel, "StyleTab", typeof(HairSalonNextPrevButtonView)).GetComponent<HairSalonNextPrevButtonView>();
            styleTab.selfGrid = manager.mHairTypeGrid;
            styleTab.isNext = true;
            var sample = Child(manager.mHairPanel, "HairColorSample", typeof(Image)).GetComponent<Image>();
            // The sample gets its own new Material and is the only entry in needChangeColorItem.
            sample.material = new Material();
            manager.needChangeColorItem = new[] { sample };
            // The panel starts hidden.
            manager.mHairPanel.SetActive(false);
        };
        // The two item prefabs differ only in the SalonItemType they set.
        Resources.Prefabs["UIPrefabs/SalonColorItem"] = root => root.AddComponent<HairSalonItemView>().type = SalonItemType.Color;
        Resources.Prefabs["UIPrefabs/SalonHairTypeItem"] = root => root.AddComponent<HairSalonItemView>().type = SalonItemType.HairType;
        // Foam bits carry an Image and an Animation and no view of their own.
        Prefab("UIPrefabs/little_foam", typeof(Image), typeof(Animation));
    }
}
