/*
 * Registers the "Clinic" scene row: a ClinicSceneManager root with a patient animator graph, an
 * orthographic UI camera, and one ClinicToolButtonView child per tool, each given that camera.
 */
using UnityEngine;

public static partial class HostTables
{
    static void RegisterClinic()
    {
        SceneLoader.Scenes["Clinic"] = () =>
        {
            var manager = Scene("Clinic", typeof(ClinicSceneManager)).GetComponent<ClinicSceneManager>();
            // The patient's reactions: each tool's bool enters its state, the win holds its end pose.
            var patient = new RuntimeAnimatorController();
            string[] states = { "IsLook:Stand_Look", "IsInjection:Injection", "IsThermometer:Thermometer", "IsStethoscope:Stethoscope",
                "IsEatPill:Pill", "IsIceBag:IceBag", "IsSpray:Spray", "IsSmile:Smile", "IsWin:Win" };
            foreach (string s in states)
            {
                // For example, "IsEatPill:Pill" maps the parameter IsEatPill to the state Pill,
                // with a length of 1.5.
                string[] p = s.Split(':');
                patient.onParameter[p[0]] = p[1];
                patient.lengths[p[1]] = p[1] == "Win" ? 3f : 1.5f;
            }
            // Mapping Win to itself after it ends keeps the graph in Win.
            patient.afterEnd["Win"] = "Win";
            manager.targetAnimatorController = patient;
            // The tool tray right of the patient: the first group in view, the second waiting above it.
            var ui = Child(manager.gameObject, "Camera_UI", typeof(Camera)).GetComponent<Camera>();
            ui.orthographic = true;
            ui.transform.localPosition = new Vector3(0f, 0f, -10f);
            GameClinicItemId[] tools = { GameClinicItemId.Corron, GameClinicItemId.IceBag, GameClinicItemId.Spray, GameClinicItemId.Perspective,
                GameClinicItemId.Injector, GameClinicItemId.Termomete, GameClinicItemId.Stethoscope, GameClinicItemId.Pill };
            for (int i = 0; i < tools.Length; i++)
            {
                var tool = Child(manager.gameObject, tools[i].ToString(), typeof(ClinicToolButtonView)).GetComponent<ClinicToolButtonView>();
                tool.itemId = tools[i];
                // Tools 0–3 sit at y 0. Tools 4–7 sit at the component's own trayOffset, read from
                // the freshly added view. All of them are at x 4.
                tool.transform.localPosition = new Vector3(4f, i < 4 ? 0f : tool.trayOffset, 0f);
                GameHost.Set(tool, "renderCamera", ui);
            }
        };
    }
}
