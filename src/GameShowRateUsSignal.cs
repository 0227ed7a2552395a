using strange.extensions.signal.impl;

/*#1016_task_002 - Show Rate Us
 */


/// <summary>
///  Requests the rate us popup.
///  please go to command to see detail
/// </summary>
public class GameShowRateUsSignal : Signal {
}
