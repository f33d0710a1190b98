/*
 * Gives objects tagged myBaseBuilding or enemy a marker primitive placed 10 units above them. The
 * marker's shader, primitive type, texture, tint, scale and layer come from BBStaticVariable, with
 * one set of values per tag.
 */
using UnityEngine;

public class BBCreateRadarFinder : MonoBehaviour {

	// Use this for initialization
    void Start()
    {
        // Only objects tagged myBaseBuilding or enemy get a radar marker. Any other tag leaves
        // hasRadarMarker false, and nothing is created.
        bool hasRadarMarker = false;
       
        string shadr = string.Empty;
        PrimitiveType pt = PrimitiveType.Plane;
        string texToLoad = string.Empty;
        Color newColor = Color.red;
        Vector3 scale = Vector3.zero;
        int _layer = 9;

        if (gameObject.tag == "myBaseBuilding")
        {
            shadr = BBStaticVariable.shaderNamePlayerBuilding;

            pt = BBStaticVariable.primitiveTypePlayerBuilding;

            texToLoad = BBStaticVariable.textureToLoadPlayerBuilding;

            newColor = BBStaticVariable.textureColorPlayerBuilding;

            scale = BBStaticVariable._scalePlayerBuilding;

            _layer = BBStaticVariable._layerPlayerBuilding;

            hasRadarMarker = true;
            
        }
        else if (gameObject.tag == "enemy")
        {
             shadr = BBStaticVariable.shaderNameEnemy;

            pt = BBStaticVariable.primitiveTypeEnemy;

            texToLoad = BBStaticVariable.textureToLoadEnemy;

            newColor = BBStaticVariable.textureColorEnemy;

            scale = BBStaticVariable._scaleEnemy;

            _layer = BBStaticVariable._layerEnemy;

            hasRadarMarker = true;
        }

        if (hasRadarMarker)
        {
            GameObject obj = GameObject.CreatePrimitive(pt);
            // Parenting happens before the local position and scale are set, so the 10-unit offset
            // is measured from this object and the marker follows it.
            obj.transform.parent = transform;
            obj.layer = _layer;

            obj.transform.localPosition = new Vector3(0, 10, 0);
          
            obj.transform.localScale = scale;

            MeshRenderer mr = obj.GetComponent<MeshRenderer>();
            // Each marker gets its own Material instance, so changing one marker's colour or
            // texture leaves the others unchanged.
            Material m1 = new Material(Shader.Find(shadr));

            m1.mainTexture = Resources.Load(texToLoad) as Texture2D;
            m1.color = newColor;
               
           
            mr.material = m1;
            

            // Shadows are switched off both ways, so the marker neither casts shadows onto the
            // scene nor receives them.
            mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            mr.receiveShadows = false;
            // CreatePrimitive adds a collider, which is removed here so the marker takes no part
            // in physics or triggers.
            Destroy(obj.GetComponent<Collider>());
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
