/*
 * Checks math and text helpers without booting the game. It covers rotation about z, signed
 * angles, cosine interpolation and shuffling, then text width and word wrap measured on a bare
 * TextMesh built by Mesh.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class UtilsTests
{
	static TextMesh Mesh(string text)
	{
		Engine.Reset();
		GameObject go = new GameObject("text");
		go.AddComponent<MeshRenderer>();
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		mesh.characterSize = 0.5f;
		return mesh;
	}

	[Fact]
	public void AnglesRotationsInterpolationAndShuffle()
	{
		Vector3 up = MathUtils.RotateZ(new Vector3(2f, 0f, 5f), 90f);
		Assert.Equal(0f, up.x, 4);
		Assert.Equal(2f, up.y, 4);
		Assert.Equal(5f, up.z);
		Assert.Equal(90f, MathUtils.AbsoluteAngleBetween(Vector3.right, new Vector3(0f, 3f, 0f)), 3);
		// The angle is signed, so a vector below the x axis gives a negative value.
		Assert.Equal(-135f, MathUtils.AbsoluteAngleBetween(Vector3.right, new Vector3(-1f, -1f, 0f)), 3);
		Assert.Equal(2f, MathUtils.CosInterpolate(2f, 4f, 0f));
		Assert.Equal(3f, MathUtils.CosInterpolate(2f, 4f, 0.5f), 4);
		Assert.Equal(4f, MathUtils.CosInterpolate(2f, 4f, 1f), 4);

		List<int> list = Enumerable.Range(0, 30).ToList();
		MathUtils.Shuffle(ref list);
		// A shuffle of 30 items is taken to change the order, and sorting must give back the same
		// items.
		Assert.NotEqual(Enumerable.Range(0, 30), list);
		Assert.Equal(Enumerable.Range(0, 30), list.OrderBy(i => i));
	}

	[Fact]
	public void TextWidthAddsCharacterWidthsAndKeepsTheText()
	{
		TextMesh mesh = Mesh("keep");
		TextSize size = new TextSize(mesh);

		// At character size 0.5, the five characters of "ab cd", space included, measure 2.5;
		// measuring must not replace the mesh's own text.
		Assert.Equal(2.5f, size.GetTextWidth("ab cd"));
		Assert.Equal("keep", mesh.text);
		// The width field holds the mesh's own "keep", four characters at 0.5 each.
		Assert.Equal(2f, size.width);
	}

	[Fact]
	public void WrapBreaksBeforeTheWordThatOverflows()
	{
		TextMesh mesh = Mesh("");
		mesh.gameObject.active = false;

		StringUtils.SetTextWordWrapped(mesh, new TextSize(mesh), "aa bb cc dddddddd e", 2.5f);

		// Each word keeps its trailing space, and a word longer than the width, such as
		// "dddddddd", gets a line of its own rather than being split.
		Assert.Equal("aa bb \ncc \ndddddddd \ne ", mesh.text);
		Assert.False(mesh.gameObject.active);
	}
}
