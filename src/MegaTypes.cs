/*
 * Declares option enums and one context struct used by the Mega types. Apart from MegaModChannel,
 * every enum here is numbered implicitly from zero in declared order.
 */
using UnityEngine;

/// <summary>
/// None is last, at 7, so a default-initialised MegaAffect is X, not None.
/// </summary>
public enum MegaAffect
{
    X,
    Y,
    Z,
    XY,
    XZ,
    YZ,
    XYZ,
    None,
}

public enum MegaAlter
{
    Offset,
    Scale,
    Both,
}

public enum MegaAxis
{
    X,
    Y,
    Z,
}

public enum MegaBlendAnimMode
{
    Replace,
    Additive,
}

public enum MegaChannel
{
    Red,
    Green,
    Blue,
    Alpha,
}

public enum MegaDeformType
{
    Old,
    RayCast,
    NearPoint,
}

public enum MegaEffectAxis
{
    X,
    Y,
    XY,
}

public enum MegaFallOff
{
    Gauss,
    Linear,
    Point,
}

public enum MegaHandleType
{
    Position,
    Free,
}

public enum MegaHoseSmooth
{
    SMOOTHALL,
    SMOOTHNONE,
    SMOOTHSIDES,
    SMOOTHSEGS,
}

public enum MegaHoseType
{
    Round,
    Rectangle,
    DSection,
}

public enum MegaIntegrator
{
    Euler,
    Verlet,
    VerletTimeCorrected,
    MidPoint,
}

public enum MegaInterpMethod
{
    None,
    Linear,
    Bez,
}

public enum MegaJobType
{
    Modifier,
    FaceNormalCalc,
    VertexNormalCalc,
    FaceTangentCalc,
    VertexTangentCalc,
}

public enum MegaLinkSrc
{
    Position,
    LocalPosition,
    Rotation,
    LocalRotation,
    Scale,
    DotRotation,
    Angle,
    RotationXY,
    RotationXZ,
    RotationYZ,
}

public enum MegaMeltMat
{
    Ice,
    Glass,
    Jelly,
    Plastic,
    Custom,
}

/// <summary>
/// Each channel is one bit, 1 to 128. All is 32767, which is 2^15 - 1 and sets bits 0 to 14, seven
/// more than the named channels. The enum lacks [Flags], so ToString on a mix like Verts | UV
/// prints 3 rather than the names.
/// </summary>
public enum MegaModChannel
{
    None        = 0,
    Verts       = 1,
    UV          = 2,
    UV1         = 4,
    UV2         = 8,
    Normals     = 16,
    Tris        = 32,
    Col         = 64,
    Selection   = 128,
    All         = 32767,
}

/// <summary>
/// Being a struct, assigning it copies the fields. The go field still refers to the same
/// GameObject.
/// </summary>
public struct MegaModContext
{
    public MegaBox3 bbox;
    public Vector3 Offset;
    public MegaModifiers mod;
    public GameObject go;
}

public enum MegaMorphAnimType
{
    Bezier,
    Hermite,
}

public enum MegaNormType
{
    Normals,
    Vertices,
    Average,
}

public enum MegaNormalMethod
{
    Unity,
    Mega,
}

public enum MegaPaintMode
{
    Add,
    Subtract,
    Set,
    Multiply,
}

public enum MegaRepeatMode
{
    Loop,
    Clamp,
    PingPong,
}

public enum MegaRubberType
{
    Custom,
    SoftRubber,
    HardRubber,
    Jelly,
    SoftLatex,
}

public enum MegaShapeEase
{
    Linear,
    Sine,
}

public enum MegaVolumeType
{
    Box,
    Sphere,
}

/// <summary>
/// None is 4, so the default value is Red.
/// </summary>
public enum MegaWeightChannel
{
    Red,
    Green,
    Blue,
    Alpha,
    None,
}

public enum MeshShapeType
{
    Fill,
    Tube,
    Box,
    Ribbon,
}
