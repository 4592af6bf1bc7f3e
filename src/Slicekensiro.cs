/*
 * Lets a mouse drag cut pieces off a flat polygon mesh. Awake seeds the vertices list with an
 * imgWidth by imgHeight rectangle and centers it on parent. Each Update passes a finished drag
 * that starts and ends outside every 2D collider to slice, then rebuilds mesh, UVs, fan triangles
 * and a PolygonCollider2D from vertices. slice inserts the two points where the drag line crosses
 * the collider and drops the vertices on the side away from the centroid, so the next rebuild
 * shows and collides with the cut shape.
 */
using UnityEngine;
using System.Collections.Generic;


public class Slicekensiro : MonoBehaviour {
	/// <summary>
	/// Created on the first Update and reused; its mesh and collider are rewritten from vertices
	/// every frame.
	/// </summary>
	GameObject number_object;

	public Material mat;
	public float imgWidth, imgHeight;

	public GameObject parent;

	Vector2 press;
	Vector2 release;
	/// <summary>
	/// Outline in order, in the mesh object's local space; starts as (0,0), (w,0), (w,h), (0,h).
	/// </summary>
	List<Vector3> vertices;
	Rect image;

	void Awake()
	{
		Vector3[] vertex = new Vector3[]{
			new Vector3(0,0,0),
			new Vector3(imgWidth,0,0),
			new Vector3(imgWidth,imgHeight,0),
			new Vector3(0,imgHeight,0),
		};
		vertices = new List<Vector3>();
		foreach(Vector3 v in vertex) vertices.Add(v);
		image = new Rect(0,0,imgWidth,imgHeight);
		// Shifting parent by half the size centers the rectangle; with width 4 and height 2 it
		// moves by (-2,-1).
		parent.transform.position -= Vector3.up * imgHeight * 0.5f;
		parent.transform.position -= Vector3.right * imgWidth * 0.5f;
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			press = Input.mousePosition;
		}
		if(Input.GetMouseButtonUp(0))
		{
			// release is only read when press was outside the shape, and slice only runs when both
			// ends are outside.
			if(!check_inbox(press))
			{
				release = Input.mousePosition;

				if(!check_inbox(release))
				{
					slice(press,release);
				}
			}
		}

		if(number_object == null)
		{
			number_object = new GameObject("mesh_line");
			number_object.transform.parent = parent.transform;

			number_object.AddComponent<MeshFilter>();
			number_object.AddComponent<MeshRenderer>();
			number_object.AddComponent<PolygonCollider2D>();
		}
		number_object.renderer.castShadows = false;
		number_object.renderer.receiveShadows = false;
		number_object.renderer.material = mat;

		Mesh m = number_object.GetComponent<MeshFilter>().mesh;
		// Clearing triangles before assigning vertices keeps old indices from pointing past a
		// shorter vertex array.
		m.triangles = null;
		m.vertices = vertices.ToArray();

		Vector2[] newUV = new Vector2[m.vertices.Length];
		for(int i=0;i<m.vertices.Length;i++)
		{	
			newUV[i] = getUV(m.vertices[i]);
		}
		m.uv = newUV;

		Vector3[] normals = new Vector3[m.vertices.Length];
		for(int i=0;i<m.vertices.Length;i++)
		{
			normals[i] = Vector3.up;
		}
		m.normals = normals;

		// Fan from vertex 0: n vertices give n-2 triangles; for 4 vertices i=0 gives (0,3,2) and
		// i=1 gives (0,2,1), which covers convex outlines.
		int[] newTriangles = new int[(m.vertices.Length-2)*3];
		for(int i=0;i<m.vertices.Length-2;i++)
		{
			newTriangles[i*3+0] = 0;
			newTriangles[i*3+1] = m.vertices.Length-1-i;
			newTriangles[i*3+2] = m.vertices.Length-1-i-1;
		}
		m.triangles = newTriangles;

		PolygonCollider2D collider = number_object.GetComponent<PolygonCollider2D>();
		Vector2[] v = new Vector2[m.vertices.Length];
		for(int i=0;i<m.vertices.Length;i++)
		{
			v[i] = (Vector2)m.vertices[i];
		}
		collider.points = v;
	}

	Vector2 getLine(int x,int y)
	{
		Vector2 v = new Vector2();
		v.x = x > y ? y : x;
		v.y = x < y ? y : x;
		return v;
	}

	Vector2 getUV(Vector3 vertex)
	{
		Vector2 uv = new Vector2(vertex.x/image.width,vertex.y/image.height);
		return uv;
	}

	void slice(Vector2 start,Vector2 end)
	{
		Vector2 direction = (end - start)/(end-start).magnitude;  

		Vector3 startWorld = Camera.main.ScreenToWorldPoint(new Vector3(start.x,start.y,0));
		Vector3 endWorld = Camera.main.ScreenToWorldPoint(new Vector3(end.x,end.y,0));
		Vector2 press = new Vector2(startWorld.x,startWorld.y);
		Vector2 release = new Vector2(endWorld.x,endWorld.y);

		// Both rays start outside the shape, so their first hits are where the drag line enters
		// and leaves it.
		RaycastHit2D StartHit = Physics2D.Raycast(press,direction);
		RaycastHit2D EndHit = Physics2D.Raycast(release,-direction);

		if(StartHit.collider != null && EndHit.collider != null && StartHit.point != EndHit.point)
		{
			List<Vector3> target = new List<Vector3>();

			Vector3 p1 = StartHit.transform.InverseTransformPoint(new Vector3(StartHit.point.x,StartHit.point.y,0));
			Vector3 p2 = EndHit.transform.InverseTransformPoint(new Vector3(EndHit.point.x,EndHit.point.y,0));
			Vector3 p3 = getCenter();

			float t = whichside(p1,p2,p3);

			Debug.Log(t);

			foreach(Vector3 v in vertices)
			{
				float s = whichside(p1,p2,v);

				// s*t<0 picks vertices strictly on the opposite side of the cut from the centroid;
				// vertices lying on the line are kept.
				if(s*t<0)
				{
					target.Add(v);
				}
			}

			int index = 0;
			// New points go where the first removed vertex sat, or at index 0 when none is
			// removed.
			if(target.Count > 0) index = vertices.IndexOf(target[0]);

			if(t>0)
			{
				vertices.Insert(index,StartHit.transform.InverseTransformPoint(new Vector3(StartHit.point.x,StartHit.point.y,0)));
				vertices.Insert(index+1,EndHit.transform.InverseTransformPoint(new Vector3(EndHit.point.x,EndHit.point.y,0)));
			}
			else if(t<0)
			{
				vertices.Insert(index,EndHit.transform.InverseTransformPoint(new Vector3(EndHit.point.x,EndHit.point.y,0)));
				vertices.Insert(index+1,StartHit.transform.InverseTransformPoint(new Vector3(StartHit.point.x,StartHit.point.y,0)));
			} 

			foreach(Vector3 v in target) vertices.Remove(v);
		}
	}

	bool check_inbox(Vector2 pos)
	{
		Vector3 wp = Camera.main.ScreenToWorldPoint(new Vector3(pos.x,pos.y,0));
		// A zero-direction ray only hits a collider that contains the point.
		RaycastHit2D hit = Physics2D.Raycast((Vector2)wp,Vector2.zero);

		if(hit.collider != null)
		{
			Debug.Log("Hit");
			return true;
		}
		else
		{
			return false;
		}
	}

	float whichside(Vector3 p1, Vector3 p2, Vector3 p3)
	{
		// 2D cross product, positive when p3 is left of p1 to p2; (0,0), (1,0), (0,1) gives 1.
		float w = (p2.x-p1.x)*(p3.y-p1.y) - (p3.x-p1.x)*(p2.y-p1.y);
		return w;
	}

	Vector3 getCenter()
	{
		// Shoelace centroid; the rectangle (0,0), (4,0), (4,2), (0,2) gives area 8 and center
		// (2,1).
		float Area = 0.0f;
		Vector3 Center = new Vector3();
		for(int p=0;p<vertices.Count;p++)
		{
			int q = (p+1)%vertices.Count;
			Vector3 P = vertices[p];
			Vector3 Q = vertices[q];
			
			Area += P.x * Q.y;
			Area -= P.y * Q.x;
			
			Center.x += (P.x + Q.x) * (P.x * Q.y - Q.x * P.y);
			Center.y += (P.y + Q.y) * (P.x * Q.y - Q.x * P.y);
		}
		Area /= 2.0f;
		Area = Mathf.Abs(Area);
		Center.x = Center.x / (6.0f * Area);
		Center.y = Center.y / (6.0f * Area);
		return Center;
	}
}
