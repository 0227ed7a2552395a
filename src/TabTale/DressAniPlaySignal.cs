/*
 * Strange IoC signal that carries one string argument.
 */
using strange.extensions.signal.impl;

namespace TabTale
{
    public class DressAniPlaySignal : Signal<string>
    {  
    }
}
