// Stand-in for the engine's standard image effects (ImageEffectBase, BlurEffect, Vignetting): plain
// components, since the stand-in engine renders nothing. ImageEffectBase gives its subclass a material.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	Material effectMaterial;

	protected Material material { get { return effectMaterial ?? (effectMaterial = new Material()); } }
}

public class BlurEffect : MonoBehaviour { }

public class Vignetting : MonoBehaviour { }
