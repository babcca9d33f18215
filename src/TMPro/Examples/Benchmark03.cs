/*
 * Spawns NumberOfNPC text objects in Start, each showing a yellow "@" at size 96, centred on its
 * position. SpawnType 0 builds each one with a TextMeshPro component, and any other value uses the
 * built-in TextMesh drawn with TheFont.
 */
using UnityEngine;
using TMPro;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;


        void Awake()
        {

        }


        // Use this for initialization
        void Start()
        {
            // A zero or negative NumberOfNPC spawns nothing.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    // Every spawned object sits at the world origin, so they all overlap exactly.
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    // Color32 channels run 0 to 255, so this is opaque yellow.
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // This relies on the Renderer that comes with the TextMesh component. TheFont
                    // must be assigned here, or this line throws.
                    go.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }

    }
}
