/*
 * Lets a skinned mesh's bone weights be inspected and edited in the editor, and saved to or loaded
 * from text files. Inspector booleans act as one-shot commands: Update checks each one, runs its
 * action once and clears it. The create action places a small cube at each vertex with a
 * BoneWeightController holding that vertex's weight, and UpdateWeights copies a controller's
 * values back into the mesh. Reports write the weights and bone names under Assets/Resources,
 * ReadBoneWeightsReport parses the weights file back into the mesh, and the bone update drops null
 * bone slots and remaps every vertex's indices.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[ExecuteInEditMode]
public class NewBehaviourScript : MonoBehaviour {
	/// <summary>
	/// Every action reads or writes this renderer's sharedMesh, so edits change the mesh asset
	/// itself, not a per-object copy.
	/// </summary>
	public SkinnedMeshRenderer skinnedMesh;
	public bool createControllers = false;
	/// <summary>
	/// Cleared and refilled on each create run; each entry's index matches its bone weight entry.
	/// </summary>
	List<BoneWeightController> boneWeightControllers = new List<BoneWeightController>();
	public bool updateBones = false;
	public bool writeReport = false;
	public bool deleteAllBoneWeights = false;
	public bool printBoneWeights = false;

	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// Copies the controller's four indices and weights into the entry at ctrl.index, which must be
	/// within the mesh's bone weight array.
	/// </summary>
	public void UpdateWeights(BoneWeightController ctrl){
		Mesh mesh = skinnedMesh.sharedMesh;
		BoneWeight[] weight = mesh.boneWeights;
		
		weight[ctrl.index].boneIndex0 = ctrl.boneIndex0;
		weight[ctrl.index].boneIndex1 = ctrl.boneIndex1;
		weight[ctrl.index].boneIndex2 = ctrl.boneIndex2;
		weight[ctrl.index].boneIndex3 = ctrl.boneIndex3;

		weight[ctrl.index].weight0 = ctrl.weight0;
		weight[ctrl.index].weight1 = ctrl.weight1;
		weight[ctrl.index].weight2 = ctrl.weight2;
		weight[ctrl.index].weight3 = ctrl.weight3;
		
		// Reading boneWeights gives a copy, so the array must be assigned back or the edits are
		// lost.
		mesh.boneWeights = weight;
	}


	// Update is called once per frame
	void Update () {
		if (createControllers == true) {
			boneWeightControllers.Clear();
			Mesh mesh = skinnedMesh.sharedMesh;
			BoneWeight[] weights = mesh.boneWeights;

			GameObject boneEditorHolder = new GameObject(gameObject.name + " (Bones Editor)");
			boneEditorHolder.transform.parent = gameObject.transform;
			// The holder sits on this object, so markers placed by local position under it land on
			// the mesh's vertices.
			boneEditorHolder.transform.localPosition = Vector3.zero;

			Vector3[] meshPos = mesh.vertices;


			// One pass per bone weight entry, which lines up with the vertex of the same index; a
			// mesh with no bone weights gets no cubes.
			for (int f = 0; f < weights.Length; f ++){
				GameObject newControllerHolder = GameObject.CreatePrimitive(PrimitiveType.Cube);
				newControllerHolder.name = "BoneWeight " + f.ToString();
				BoneWeightController bw = newControllerHolder.AddComponent<BoneWeightController>();
				newControllerHolder.transform.parent = boneEditorHolder.transform;

				bw.parentScript = this;
				bw.index = f;
				bw.boneIndex0 = weights[f].boneIndex0;
				bw.boneIndex1 = weights[f].boneIndex1;
				bw.boneIndex2 = weights[f].boneIndex2;
				bw.boneIndex3 = weights[f].boneIndex3;
				
				bw.weight0 = weights[f].weight0;
				bw.weight1 = weights[f].weight1;
				bw.weight2 = weights[f].weight2;
				bw.weight3 = weights[f].weight3;

				// A scale of 0.01 relative to the holder keeps the markers small beside the
				// vertices.
				newControllerHolder.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
				newControllerHolder.transform.localPosition = meshPos[f];

				boneWeightControllers.Add(bw);
			}


			createControllers = false;
		}


		// Both files are overwritten on each run.
		if(writeReport == true){
			WriteBoneWeightsReport();
			WriteBonesReport();
			writeReport = false;
		}

		// Leaves every vertex pointing at bone 0 with zero weight in all four slots.
		if (deleteAllBoneWeights == true) {
			Mesh mesh = skinnedMesh.sharedMesh;
			BoneWeight[] weight = mesh.boneWeights;
			for (int w = 0; w < weight.Length; w ++){
				
				weight[w].weight0 = 0;
				weight[w].weight1 = 0;
				weight[w].weight2 = 0;
				weight[w].weight3 = 0;

				weight[w].boneIndex0 = 0;
				weight[w].boneIndex1 = 0;
				weight[w].boneIndex2 = 0;
				weight[w].boneIndex3 = 0;
				
			}

			mesh.boneWeights = weight;

			deleteAllBoneWeights = false;

		}


		// Logs only the four bone indices of each entry, each under the entry's number; weights
		// are not printed.
		if (printBoneWeights == true) {
			Mesh mesh = skinnedMesh.sharedMesh;
			for (int w = 0; w < mesh.boneWeights.Length; w ++){
				Debug.Log("Bone " + w + " = " + mesh.boneWeights[w].boneIndex0);
				Debug.Log("Bone " + w + " = " + mesh.boneWeights[w].boneIndex1);
				Debug.Log("Bone " + w + " = " + mesh.boneWeights[w].boneIndex2);
				Debug.Log("Bone " + w + " = " + mesh.boneWeights[w].boneIndex3);
			}

			printBoneWeights = false;
		}



		if(updateBones == true){
			List<Transform> newBones = new List<Transform>();
			// The new slot of each old one, since dropping null slots moves every later bone down.
			int[] newIndices = new int[skinnedMesh.bones.Length];
			
			// Example: bones [A, null, B] give newBones [A, B] and newIndices [0, 0, 1], so a
			// vertex's boneIndex0 of 2 becomes 1; an index to the removed slot 1 reads the array's
			// default 0.
			for (int s = 0; s < skinnedMesh.bones.Length; s ++){
				if(skinnedMesh.bones[s] != null){
					newIndices[s] = newBones.Count;
					newBones.Add(skinnedMesh.bones[s]);
				}
			}
			skinnedMesh.bones = newBones.ToArray();

			// Each vertex's boneIndex values follow their bones to the new slots.
			Mesh mesh = skinnedMesh.sharedMesh;
			BoneWeight[] weight = mesh.boneWeights;
			for (int w = 0; w < weight.Length; w ++){
				weight[w].boneIndex0 = newIndices[weight[w].boneIndex0];
				weight[w].boneIndex1 = newIndices[weight[w].boneIndex1];
				weight[w].boneIndex2 = newIndices[weight[w].boneIndex2];
				weight[w].boneIndex3 = newIndices[weight[w].boneIndex3];
			}
			mesh.boneWeights = weight;


			updateBones = false;
		}
	
	}

	/// <summary>
	/// Writes nine lines per entry in a fixed order: the header, four indices, then four weights;
	/// the order ReadBoneWeightsReport depends on.
	/// </summary>
	void WriteBoneWeightsReport()
	{
		string path = "Assets/Resources/boneweights.txt";
		
		StreamWriter writer = new StreamWriter(path, false);
		
		Mesh mesh = skinnedMesh.sharedMesh;
		for (int w = 0; w < mesh.boneWeights.Length; w ++){
			writer.WriteLine("BoneWeight:" + w + ";");
			writer.WriteLine("boneIndex0:" + mesh.boneWeights[w].boneIndex0 + ";");
			writer.WriteLine("boneIndex1:" + mesh.boneWeights[w].boneIndex1 + ";");
			writer.WriteLine("boneIndex2:" + mesh.boneWeights[w].boneIndex2 + ";");
			writer.WriteLine("boneIndex3:" + mesh.boneWeights[w].boneIndex3 + ";");
			writer.WriteLine("weight0:" + mesh.boneWeights[w].weight0 + ";");
			writer.WriteLine("weight1:" + mesh.boneWeights[w].weight1 + ";");
			writer.WriteLine("weight2:" + mesh.boneWeights[w].weight2 + ";");
			writer.WriteLine("weight3:" + mesh.boneWeights[w].weight3 + ";");
		}
		writer.Close();
	}

	void WriteBonesReport(){
		string path = "Assets/Resources/bones.txt";

		StreamWriter writer = new StreamWriter(path, false);
		
		// Only non-null bones are listed, each under its own slot number, so skipped numbers show
		// null slots.
		for (int c = 0; c < skinnedMesh.bones.Length; c ++){
			if(skinnedMesh.bones[c] != null){
				writer.WriteLine("Bone:" + c + " = " + skinnedMesh.bones[c].name + ";");
			}
		}
		writer.Close();
	}


	void ReadBoneWeightsReport()
	{
		TextAsset asset = (TextAsset)Resources.Load("boneweights");
		// Resources.Load finds the file as "boneweights" without its extension, in the same folder
		// WriteBoneWeightsReport uses.
		string[] lines = asset.text.Split('\n');


		List<BoneWeight> weights = new List<BoneWeight>();
		BoneWeight newWeights = new BoneWeight();

		for (int l = 0; l < lines.Length; l ++){

			// The header line starts a fresh record; "boneIndex" lines don't match it since
			// Contains is case-sensitive.
			if(lines[l].Contains("BoneWeight")){
				newWeights = new BoneWeight();
			}else
			if(lines[l] != System.String.Empty && lines[l] != " "){
				string[] valName = lines[l].Split(':');
				// Each saved line ends in ";", plus the "\r" that WriteLine leaves on Windows after
				// splitting on '\n'; both are cut. For "weight0:0.5;\r" the value becomes "0.5".
				valName[1] = valName[1].TrimEnd('\r', ';');
				// Index keys are tested before weight keys; neither name contains the other, so
				// each line matches one branch.
				if(lines[l].Contains("boneIndex0")){
					newWeights.boneIndex0 = int.Parse(valName[1]);
				}else
				if(lines[l].Contains("boneIndex1")){
					newWeights.boneIndex1 = int.Parse(valName[1]);
				}else
				if(lines[l].Contains("boneIndex2")){
					newWeights.boneIndex2 = int.Parse(valName[1]);
				}else
				if(lines[l].Contains("boneIndex3")){
					newWeights.boneIndex3 = int.Parse(valName[1]);
				}else
				if(lines[l].Contains("weight0")){
					newWeights.weight0 = float.Parse(valName[1]);
				}else
				if(lines[l].Contains("weight1")){
					newWeights.weight1 = float.Parse(valName[1]);
				}else
				if(lines[l].Contains("weight2")){
					newWeights.weight2 = float.Parse(valName[1]);
				}else
				if(lines[l].Contains("weight3")){
					newWeights.weight3 = float.Parse(valName[1]);

					// A weight is stored only once its weight3 line is read, so the order written
					// by WriteBoneWeightsReport must be kept; a record cut short before weight3 is
					// dropped.
					weights.Add(newWeights);
				}
			}


		}

		Mesh mesh = skinnedMesh.sharedMesh;
		// Replaces the mesh's weights with the parsed records, so the file must hold one complete
		// record per vertex of this mesh.
		mesh.boneWeights = weights.ToArray();

	}
}
