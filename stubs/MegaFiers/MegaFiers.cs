// Stand-in for MegaFiers (mesh deformation library): only the two types src/MegaTypes.cs names.
using UnityEngine;

public class MegaModifiers : MonoBehaviour
{
}

public class MegaBox3
{
}
