/*
 * Holds up to four bone index and weight pairs that can be edited in the inspector outside play
 * mode; each validation, such as an inspector edit, hands this component to its parent script's
 * UpdateWeights.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BoneWeightController : MonoBehaviour
{
    public int		boneIndex0;
    [Range(0,1)]
    public float	weight0;
    public int		boneIndex1;
    [Range(0,1)]
    public float	weight1;
    public int		boneIndex2;
    [Range(0,1)]
    public float	weight2;
    public int		boneIndex3;
    [Range(0,1)]
    public float	weight3;

    [HideInInspector]
    public NewBehaviourScript	parentScript;

    [HideInInspector]
    public int					index;

    private void OnValidate()
    {
        parentScript.UpdateWeights(this);
    }
}
