using UnityEngine;
using TabTale.Zenmenia;

/// <summary>
/// Marker subclass with no members of its own; all behaviour comes from TallenorUIButtonView.
/// </summary>
public class TallenorNameButtonView : TallenorUIButtonView {
}
