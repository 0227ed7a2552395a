using strange.extensions.signal.impl;

/*#1016_task_002 - Show Rate Us
 */

public class RateUsCloseSignal : Signal {
}
