/*
 * Rebuilds a platform from its inspector settings. FixPlatform moves the root's x scale onto the
 * first child and clears that child's children. It then adds two end caps at local x ±0.5 under
 * rectanglePlatform: triangles oriented by side, or circles. Last, it renames the object and sets
 * layer, tag, render material and collider physics material across the hierarchy by groundType.
 * Every collider touched also gets a GroundHitDetect. AddMaterial runs only the physics-material
 * pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixPlatforms : MonoBehaviour
{
	#region Attributes
	/// <summary>
	/// Render materials are indexed by ground type (Slide 0, Sticky 1, Damage 2, Bounce 3), so four
	/// entries are needed.
	/// </summary>
	public List<Material> materialList;
	public Variables.GroundType				groundType;
	public GameObject rectanglePlatform, triangles, circles;
	public bool useTriangles;
	public Side side;
	/// <summary>
	/// Index 0 serves Slide and index 1 serves Bounce.
	/// </summary>
	public List<PhysicsMaterial2D>			physicsMatList;

	public enum Side
	{
		Top, Left, Right, Bottom
	}
	#endregion

	#region Public
	public void AddMaterial()
	{
		SetMaterialRecursively(gameObject);
	}

	public void FixPlatform()
	{
		// Example: a root x scale of 4 becomes child scale (4, 0.5, 1) and root (1, 1, 1), so only
		// the first child is stretched.
		if (gameObject.transform.localScale.x != 1)
		{
			gameObject.transform.GetChild(0).localScale = new Vector3(transform.localScale.x, 0.5f, 1);
			transform.localScale = Vector3.one;
		}

		if(gameObject.transform.GetChild(0).childCount != 0)
		{
			// The count is taken before the loop and index 0 is destroyed each time, because every
			// DestroyImmediate shifts the remaining children down.
			int holder = gameObject.transform.GetChild(0).childCount; 
			for (int j = 0;j < holder; j++)
			{
				DestroyImmediate(gameObject.transform.GetChild(0).GetChild(0).gameObject);
			}
		}

		if (useTriangles)
		{
			// The two caps face opposite ways through a ±90° turn about Y; their spawn position is
			// replaced once they are parented.
			GameObject trian1 = Instantiate(triangles, Vector2.zero, Quaternion.Euler(0,90,0));
			GameObject trian2 = Instantiate(triangles, Vector2.zero, Quaternion.Euler(0,-90,0));

			switch (side)
			{
				// Per side, the caps' first children get rotations, plus opposite ±0.25 vertical
				// offsets for Left and Right; Bottom keeps the prefab's own.
				case Side.Top:
					trian1.transform.parent = rectanglePlatform.transform;
					trian1.transform.localPosition = new Vector2(0.5f, 0);
					trian1.transform.GetChild(0).localRotation = Quaternion.Euler(90,0,0);

					trian2.transform.parent = rectanglePlatform.transform;
					trian2.transform.localPosition = new Vector2(-0.5f, 0);
					trian2.transform.GetChild(0).localRotation = Quaternion.Euler(90,0,0);
					break;
				case Side.Right:
					trian1.transform.parent = rectanglePlatform.transform;
					trian1.transform.localPosition = new Vector2(0.5f, 0);
					trian1.transform.GetChild(0).localPosition = new Vector3(0, .25f, 0);
					trian1.transform.GetChild(0).localRotation = Quaternion.Euler(-90, 0, 0);

					trian2.transform.parent = rectanglePlatform.transform;
					trian2.transform.localPosition = new Vector2(-0.5f, 0);
					trian2.transform.GetChild(0).localPosition = new Vector3(0, -.25f, 0);
					trian2.transform.GetChild(0).localRotation = Quaternion.Euler(90, 0, 0);
					break;
				case Side.Left:
					trian1.transform.parent = rectanglePlatform.transform;
					trian1.transform.localPosition = new Vector2(0.5f, 0);
					trian1.transform.GetChild(0).localPosition = new Vector3(0, -.25f, 0);
					trian1.transform.GetChild(0).localRotation = Quaternion.Euler(90, 0, 0);

					trian2.transform.parent = rectanglePlatform.transform;
					trian2.transform.localPosition = new Vector2(-0.5f, 0);
					trian2.transform.GetChild(0).localPosition = new Vector3(0, .25f, 0);
					trian2.transform.GetChild(0).localRotation = Quaternion.Euler(-90, 0, 0);
					break;
				case Side.Bottom:
					trian1.transform.parent = rectanglePlatform.transform;
					trian1.transform.localPosition = new Vector2(0.5f, 0);

					trian2.transform.parent = rectanglePlatform.transform;
					trian2.transform.localPosition = new Vector2(-0.5f, 0);
					break;
			}
		}
		else
		{
			GameObject circ1 = Instantiate(circles, new Vector2(-0.5f, 0), Quaternion.identity);
			circ1.transform.parent = rectanglePlatform.transform;
			circ1.transform.localPosition = new Vector2(0.5f, 0);

			GameObject circ2 = Instantiate(circles, new Vector2(0.5f, 0), Quaternion.identity);
			circ2.transform.parent = rectanglePlatform.transform;
			circ2.transform.localPosition = new Vector2(-0.5f, 0);
		}

		switch (groundType)
		{
			case Variables.GroundType.Slide:
			    name = "GroundSlide";
			    // Slide then runs SetMaterialRecursively, which sets physicsMatList[0] again on
			    // the same colliders.
			    SetAttributesRecursively(gameObject, LayerMask.NameToLayer("Ground"), "Ground", 0, physicsMatList[0]);
				SetMaterialRecursively(gameObject);
				break;
			case Variables.GroundType.Sticky:
				name = "GroundSticky";
			    // Sticky and Damage pass no physics material, so their colliders' sharedMaterial
			    // is set to null.
			    SetAttributesRecursively(gameObject, LayerMask.NameToLayer("GroundSticky"), "GroundSticky",1);
				break;
			case Variables.GroundType.Damage:
				name = "GroundDamage";
			    SetAttributesRecursively(gameObject, LayerMask.NameToLayer("GroundDamage"), "GroundDamage",2);
				break;
			case Variables.GroundType.Bounce:
				name = "GroundBounce";
			    SetAttributesRecursively(gameObject, LayerMask.NameToLayer("GroundBounce"), "GroundBounce",3, physicsMatList[1]);
				break;
		}
	}
	#endregion

    #region Private
    /// <summary>
    /// Walks the hierarchy depth first and gives each object the layer, tag, render material and
    /// physics material.
    /// </summary>
    void SetAttributesRecursively(GameObject obj, int newLayer, string newTag, int materialNum, PhysicsMaterial2D physicsMaterial = null)
    {
        if (null == obj)
        {
            return;
        }
        
            obj.layer = newLayer;
		obj.tag = newTag;
		if (obj.GetComponent<Renderer>())
		{
			obj.GetComponent<Renderer>().material = materialList[materialNum];
		}
		SetPhysicsMaterial(obj, physicsMaterial);

		foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetAttributesRecursively(child.gameObject, newLayer, newTag, materialNum, physicsMaterial);
        }
    }

	void SetMaterialRecursively(GameObject obj)
	{
		// Only Slide and Bounce choose a material, and the other types fall back to entry 0. The
		// list must not be empty, because it is read before the null check.
		PhysicsMaterial2D physMat = physicsMatList[0];

		switch (groundType)
		{
		    case Variables.GroundType.Slide:
		        physMat = physicsMatList[0];
		        break;
		    case Variables.GroundType.Bounce:
		        physMat = physicsMatList[1];
		        break;
		}

        if (null == obj)
		{
			return;
		}

		// Each collider type is checked on its own, so an object with several gets the material on
		// all of them.
		if (obj.GetComponent<BoxCollider2D>())
		{
			obj.GetComponent<BoxCollider2D>().sharedMaterial = physMat;
			GroundHitDetectScriptCheck(obj);
		}

		if (obj.GetComponent<PolygonCollider2D>())
		{
			obj.GetComponent<PolygonCollider2D>().sharedMaterial = physMat;
			GroundHitDetectScriptCheck(obj);
		}

		if (obj.GetComponent<CircleCollider2D>())
		{
			obj.GetComponent<CircleCollider2D>().sharedMaterial = physMat;
			GroundHitDetectScriptCheck(obj);
		}

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetMaterialRecursively(child.gameObject);
        }
		
	}

	/// <summary>
	/// Sets the material on the box, polygon and circle colliders of this one object only; a null
	/// material clears it.
	/// </summary>
	void SetPhysicsMaterial(GameObject obj, PhysicsMaterial2D physMat)
	{
	    if (null == obj)
	    {
	        return;
	    }

        if (obj.GetComponent<BoxCollider2D>())
		{
			obj.GetComponent<BoxCollider2D>().sharedMaterial = physMat;
			GroundHitDetectScriptCheck(obj);
		}

		if (obj.GetComponent<PolygonCollider2D>())
		{
			obj.GetComponent<PolygonCollider2D>().sharedMaterial = physMat;
			GroundHitDetectScriptCheck(obj);
		}

		if (obj.GetComponent<CircleCollider2D>())
		{
			obj.GetComponent<CircleCollider2D>().sharedMaterial = physMat;
			GroundHitDetectScriptCheck(obj);
		}
	}

	/// <summary>
	/// GroundHitDetect is added only when missing, so repeated calls for several colliders leave
	/// one component.
	/// </summary>
	void GroundHitDetectScriptCheck(GameObject obj)
	{
		if (!obj.GetComponent<GroundHitDetect>())
			obj.AddComponent<GroundHitDetect>();
	}
	#endregion
}
