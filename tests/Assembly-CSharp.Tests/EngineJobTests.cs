/*
 * Runs game scripts on the stubbed engine and checks the state those stubs record. The ad tests
 * read each script's private banner by reflection and check its position, size, request and
 * visibility before and after a level restart. The effect test checks which material and which
 * contents the last camera image was drawn with. The mesh test checks that normals are negated,
 * and that triangle winding is flipped, in every sub-mesh. Each test starts a scene or resets the
 * host, runs frames, and then inspects the objects.
 */
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static Scenes;

public class AdBannerTests
{
    /// <summary>
    /// GetField gives null if the script has no private instance field named bannerView, so
    /// renaming that field ends these tests in a NullReferenceException rather than a failed
    /// assertion.
    /// </summary>
    static BannerView Banner(Object ads) => (BannerView)ads.GetType().GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads);

    static void AdObject()
    {
        var ads = new GameObject("AdMob") { tag = "AdMob" };
        ads.AddComponent<AdMobSetup>();
    }

    [Fact]
    public void OneHiddenBottomBannerSurvivesSceneLoadsAndShowsOnRequest()
    {
        Start(4, AdObject);
        Host.Frame();
        var setup = Get<AdMobSetup>("AdMob");
        var banner = Banner(setup);
        Assert.NotNull(MobileAds.AppId);
        Assert.Equal((AdPosition.Bottom, AdSize.Banner, false), (banner.Position, banner.Size, banner.IsShowing));
        Assert.NotNull(banner.Request);
        setup.ShowAd();
        Assert.True(banner.IsShowing);

        Get<UIButtons>("Canvas").RestartLevel();
        Host.Run(0.1f);
        // Exactly one object tagged AdMob after the restart, and it is the one from before, so the
        // setup object survived the load and no second copy stayed alive.
        Assert.Same(setup.gameObject, Assert.Single(GameObject.FindGameObjectsWithTag("AdMob")));
        setup.HideAd();
        Assert.False(banner.IsShowing);
        setup.ShowAd();
        Assert.True(banner.IsShowing);
    }

    [Fact]
    public void AdMobsRequestsItsBannerAtStartAndShowsOrHidesIt()
    {
        Start(4, () => new GameObject("Ads").AddComponent<AdMobs>());
        Host.Frame();
        var ads = Get<AdMobs>("Ads");
        Assert.NotNull(Banner(ads).Request);
        ads.HideAd();
        Assert.False(Banner(ads).IsShowing);
        ads.ShowAd();
        Assert.True(Banner(ads).IsShowing);
        Get<UIButtons>("Canvas").RestartLevel();
        Host.Frame();
        // The banner is read through the component reference taken before the restart, so this
        // checks that the old banner was hidden, not a new one.
        Assert.False(Banner(ads).IsShowing);
    }
}

public class ImageEffectTests
{
    [Fact]
    public void EachFrameIsDrawnThroughTheEffectMaterial()
    {
        var material = new Material();
        Start(4, () => GameObject.Find("Main Camera").AddComponent<CustomImageEffect>().effectMaterial = material);
        Host.Run(0.1f);
        Assert.Same(material, Host.LastImage.drawnWith);
        Assert.Equal("frame 5", Host.LastImage.contents);
    }
}

public class ReverseNormalsTests
{
    [Fact]
    public void NormalsAndWindingAreReversedInEverySubMesh()
    {
        Host.Reset();
        var mesh = new Mesh { normals = new[] { new Vector3(0, 0, 1), new Vector3(1, 0, 0) }, subMeshCount = 2 };
        mesh.SetTriangles(new[] { 0, 1, 2, 3, 4, 5 }, 0);
        mesh.SetTriangles(new[] { 6, 7, 8 }, 1);
        var go = new GameObject("Inside");
        go.AddComponent<MeshFilter>().mesh = mesh;
        go.AddComponent<MeshCollider>();
        go.AddComponent<ReverseNormals>();
        Host.Frame();
        Assert.Equal(new[] { new Vector3(0, 0, -1), new Vector3(-1, 0, 0) }, mesh.normals);
        // Each triangle's first two indices are swapped to reverse its winding: {0,1,2,3,4,5}
        // becomes {1,0,2,4,3,5}, and the second sub-mesh {6,7,8} becomes {7,6,8}.
        Assert.Equal(new[] { 1, 0, 2, 4, 3, 5 }, mesh.GetTriangles(0));
        Assert.Equal(new[] { 7, 6, 8 }, mesh.GetTriangles(1));
        // The collider starts with no mesh, so this holds only if the script hands the reversed
        // mesh to the collider.
        Assert.Same(mesh, go.GetComponent<MeshCollider>().sharedMesh);
    }
}
