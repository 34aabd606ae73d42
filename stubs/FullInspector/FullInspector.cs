// Replacement for Full Inspector (an Asset Store add-on): the inspector attribute these files use and
// the scriptable object base whose fields are restored with Json.NET (see JsonUtility.FromJsonOverwrite).
using System;
using UnityEngine;

namespace FullInspector
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class ShowInInspector : Attribute
	{
	}

	public class BaseScriptableObject : ScriptableObject
	{
	}
}
