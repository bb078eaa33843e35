// Editor tools run through their context-menu items.
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorToolTests : PathAndCameraWorld
{
	[Fact]
	public void MeshShredder_TurnsTheMeshIntoTaggedTriangles()
	{
		MeshShredder s = Get<MeshShredder>(Make("Shredder", typeof(MeshShredder)));
		Vector3 a = new Vector3(0, 0, 0), b = new Vector3(1, 0, 0), c = new Vector3(0, 1, 0), d = new Vector3(1, 1, 0);
		// Two triangles forming a unit square; the second uses vertices 2, 1, 3.
		s.mesh = new Mesh { vertices = new[] { a, b, c, d }, triangles = new[] { 0, 1, 2, 2, 1, 3 } };
		Host.CallContextMenu(s, "Shred Mesh");
		// Reads the private triangle list.
		ArrayList tris = (ArrayList)Field(s, "metaTriangles");
		Assert.Equal(2, tris.Count);
		MetaTriangle t = (MetaTriangle)tris[1];
		// The second triangle keeps its index order: c, b, d.
		Assert.Equal(new[] { c, b, d }, new[] { t.v1, t.v2, t.v3 });
		Assert.Equal(0, t.materialNumber);
		// After shredding, the mesh has no vertices left.
		Assert.Empty(s.mesh.vertices);
	}

	[Fact]
	public void NPCNameUtil_WritesEachNameTwice()
	{
		// NPCNameUtil reads Names.txt from the current directory. The directory is changed only
		// for the call and restored in finally, so later tests are unaffected.
		string dir = Directory.CreateTempSubdirectory().FullName, old = Directory.GetCurrentDirectory();
		File.WriteAllText(System.IO.Path.Combine(dir, "Names.txt"), "Ann\nOmri\n");
		try
		{
			Directory.SetCurrentDirectory(dir);
			Host.CallContextMenu(Make("Util", typeof(NPCNameUtil)).GetComponent(typeof(NPCNameUtil)), "DoIt");
		}
		finally
		{
			Directory.SetCurrentDirectory(old);
		}
		// Each name is written again after a colon and four tabs.
		Assert.Equal(new[] { "Ann:\t\t\t\tAnn", "Omri:\t\t\t\tOmri" }, File.ReadAllLines(System.IO.Path.Combine(dir, "Names2.txt")));
		Directory.Delete(dir, true);
	}

	[Fact]
	public void PrintSize_SpawnsAndPrintsRendererSizes()
	{
		GameObject prefab = new GameObject("Lamp");
		GameObject shade = Make("Shade", typeof(MeshRenderer));
		shade.transform.parent = prefab.transform;
		shade.transform.localScale = new Vector3(2, 3, 4);
		Host.MakePrefab(prefab);
		PrintSize p = Get<PrintSize>(Make("Printer", typeof(PrintSize)));
		p.go = prefab;
		Host.CallContextMenu(p, "PrintSize");
		// Before Spawn, nothing about Shade is printed.
		Assert.False(Logged("Shade"));
		Host.CallContextMenu(p, "Spawn");
		Host.CallContextMenu(p, "PrintSize");
		// After Spawn and PrintSize, two log lines carry Shade's scale, formatted with one decimal
		// by Vector3.ToString.
		Assert.Equal(2, Host.log.Count(l => l == "LOG: Shade: (2.0, 3.0, 4.0)"));
		Assert.NotNull(GameObject.Find("Lamp(Clone)"));
	}

	[Fact]
	public void AddItems_AddCameraScoreAndSound()
	{
		CameraController cc = Get<CameraController>(Make("Cameras", typeof(CameraController)));
		cc.transform.position = new Vector3(1, 2, 3);
		Host.CallContextMenu(cc, "Add Camera");
		Host.CallContextMenu(cc, "Add Camera");
		// Each Add Camera creates a child named Pos n at the controller's position, with a Camera
		// and a CameraPosition.
		Assert.Equal(new[] { "Pos 1", "Pos 2" }, cc.cameras.Select(t => t.name));
		Assert.Same(cc.transform, cc.cameras[1].parent);
		Assert.Equal(cc.transform.position, cc.cameras[1].position);
		Assert.Equal(1f, cc.cameras[1].camera.depth);
		Assert.NotNull(cc.cameras[1].GetComponent(typeof(CameraPosition)));

		MissionEventScore score = Get<MissionEventScore>(Make("Score", typeof(MissionEventScore)));
		Host.CallContextMenu(score, "Add Score");
		// Add Score adds a second MissionEventScore to the same object.
		Assert.Equal(2, score.GetComponents(typeof(MissionEventScore)).Length);

		SoundManager sm = Get<SoundManager>(Make("Sounds", typeof(SoundManager)));
		Host.CallContextMenu(sm, "Add Sound");
		Host.CallContextMenu(sm, "Add Sound");
		// Each Add Sound adds one AUXAudioSource.
		Assert.Equal(2, sm.GetComponents(typeof(AUXAudioSource)).Length);
	}

	[Fact]
	public void DrawSwitches_ObstaclesWireDotsAndRoadNodes()
	{
		DrawStaticObstacles d = Get<DrawStaticObstacles>(Make("Obstacles", typeof(DrawStaticObstacles)));
		Host.CallContextMenu(d, "Toggle draw static obstacles");
		Assert.True(d.draw);
		Host.CallContextMenu(d, "Toggle draw static obstacles");
		Assert.False(d.draw);

		LightWires w = Get<LightWires>(Make("Wire", typeof(LineRenderer), typeof(LightWires)));
		Host.CallContextMenu(w, "Don't Draw dots");
		// drawDots is static, so the menu item on one wire sets it for all of them.
		Assert.False(LightWires.drawDots);
		Host.CallContextMenu(w, "Draw dots");
		Assert.True(LightWires.drawDots);

		// The node gizmos end on white only while drawing is on.
		RoadNode n = Get<RoadNode>(Make("Node", typeof(RoadNode)));
		n.nodeI = Get<RoadNode>(Make("Next", typeof(RoadNode)));
		n.nodeI.transform.position = new Vector3(5, 0, 0);
		Host.CallContextMenu(n, "Draw nodes");
		// Set to red first, so the check shows whether OnDrawGizmos changed the color.
		Gizmos.color = Color.red;
		n.OnDrawGizmos();
		Assert.Equal(Color.white, Gizmos.color);
		Host.CallContextMenu(n, "Don't draw nodes");
		Gizmos.color = Color.red;
		n.OnDrawGizmos();
		Assert.Equal(Color.red, Gizmos.color);
	}
}
