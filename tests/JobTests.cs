/*
 * Builds a fresh avatar scene for each test and drives its ModelHandler as the host's callers do:
 * AttachItem, RemoveItem, the camera presets and the screenshot and make-up modes. Each test then
 * asserts on the resulting children, materials, animators and camera. xUnit makes a new JobTests
 * instance per test, so the field initializer and constructor run before every test and Dispose
 * runs after it. Dispose clears the shared SaveData.Instance slots and palette indexes, because
 * SaveData is static and a slot saved by one test would otherwise reach the next. Save writes a
 * slot, Html turns a hex string into a Color, and Child looks up a direct child by name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each job of shared/DESIGN.md on the scene the example host builds, called as its typed lines call it.
/// </summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// The field initializer runs before the constructor body, so the avatar already exists when
    /// the constructor fetches its handler.
    /// </summary>
    private readonly GameObject avatar = Scene.Build();
    private readonly ModelHandler handler;

    public JobTests()
    {
        handler = avatar.GetComponent<ModelHandler>();
    }

    public void Dispose()
    {
        // Resets every EquipPosition slot to ID -1 with an empty type, the same value RuleTests
        // expects for a slot that was never saved.
        foreach (EquipPosition pos in Enum.GetValues(typeof(EquipPosition)))
            Save(pos, -1, "");
        SaveData.Instance.HairPaletteIndex = 0;
        SaveData.Instance.BrowPaletteIndex = 0;
    }

    private static void Save(EquipPosition pos, int itemID, string itemType)
    {
        SaveData.Instance.GetItemState(pos).equipItemID = itemID;
        SaveData.Instance.GetItemState(pos).equipItemType = itemType;
    }

    /// <summary>
    /// The parse result is ignored. Every caller passes a valid "#RRGGBB" literal, so the returned
    /// colour always has alpha 1.
    /// </summary>
    private static Color Html(string html)
    {
        Color color;
        ColorUtility.TryParseHtmlString(html, out color);
        return color;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        // Searches only the direct children and returns the first whose name matches, or null when
        // there is none. Several tests use that null to show an item was never parented there or
        // was removed.
        return Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject)
            .FirstOrDefault(each => each.name == name);
    }

    /// <summary>
    /// This is the local position, relative to the camera's parent transform, so the preset values
    /// below are offsets within that parent rather than world coordinates.
    /// </summary>
    private static Vector3 CameraPosition
    {
        get { return Camera.main.transform.localPosition; }
    }

    [Fact]
    public void HairGoesUnderHairTargetWithThePaletteColours()
    {
        // Instantiated copies carry the "(Clone)" suffix on the prefab name, which is how the
        // tests find items under their targets.
        handler.AttachItem(34, "hair");
        GameObject hair = Child(handler.hairTarget, "Hair_34(Clone)");
        Assert.Same(hair, handler.currentHair);
        // Dispose leaves HairPaletteIndex at 0, so these are the palette-0 hair and specular
        // colours.
        Assert.Equal(Html("#3B2A20"), hair.GetComponent<Renderer>().material.GetColor("_Color"));
        Assert.Equal(Html("#CCCCCC"), hair.GetComponent<Renderer>().material.GetColor("_SpecularColor"));
    }

    [Fact]
    public void ClothsHideTheBodyLinkTheNeckAndBringLinkedItems()
    {
        // A shirt is expected to hide the bare upper body, point the outer-neck look-at's head at
        // the shirt's own "Head" child, and bring its linked NeckKara item under baseBody.
        handler.AttachItem(1, "shirts");
        Assert.False(handler.upperBody.activeSelf);
        Assert.Same(Child(handler.currentUpperCloth, "Head").transform, handler.lookAtOuterNeck.solver.head.transform);
        Assert.NotNull(Child(handler.baseBody, "NeckKara_01(Clone)"));

        // The skirt goes on first, so the check that follows shows that putting on a one-piece
        // hides both the bare lower body and the skirt that is already worn.
        handler.AttachItem(1, "skirts");
        handler.AttachItem(1, "onepiece");
        Assert.False(handler.lowerBody.activeSelf);
        Assert.False(handler.currentLowerCloth.activeSelf);

        // Shoes go under shoeTarget and set the "Blend" parameter to 0.5 on both the body's
        // animator and the lower cloth's animator.
        handler.AttachItem(1, "shoes");
        Assert.Same(handler.shoeTarget.transform, handler.currentShoe.transform.parent);
        Assert.Equal(0.5f, handler.baseBody.GetComponent<Animator>().GetFloat("Blend"));
        Assert.Equal(0.5f, handler.currentLowerCloth.GetComponent<Animator>().GetFloat("Blend"));

        // A background is not parented to the avatar. It is expected under the scene object
        // "BG_Loc".
        handler.AttachItem(1, "bg");
        Assert.NotNull(Child(GameObject.Find("BG_Loc"), "BG_01(Clone)"));
    }

    [Fact]
    public void AttachItemWithColoursPutsTheItemOn()
    {
        handler.AttachItem(34, "hair", Html("#FF0000"), Html("#0000FF"));
        Assert.Same(Child(handler.hairTarget, "Hair_34(Clone)"), handler.currentHair);
    }

    [Fact]
    public void SkinReachesEveryRendererAndModelsPutOnLater()
    {
        // The Skin slot is saved as well as attached. The hat goes on afterwards, so the loop also
        // checks that a model added after the skin carries the skin texture and colour.
        Save(EquipPosition.Skin, 0, "skin");
        handler.AttachItem(0, "skin");
        handler.AttachItem(1, "hat");
        // Passing true includes inactive objects, so renderers that clothes have hidden must carry
        // the skin too.
        Renderer[] renderers = avatar.GetComponentsInChildren<Renderer>(true);
        Assert.Contains(handler.currentHat.GetComponent<Renderer>(), renderers);
        foreach (Renderer ren in renderers)
        {
            Assert.Equal("Skin_00", ren.material.GetTexture("_SkinTex").name);
            Assert.Equal(Html("#F2D3C4"), ren.material.GetColor("_SkinColor"));
        }
    }

    [Fact]
    public void EyebrowTakesTheBrowPaletteColour()
    {
        // Index 1 is chosen so the colour differs from the default 0, which Dispose restores.
        SaveData.Instance.BrowPaletteIndex = 1;
        handler.AttachItem(7, "eyebrow");
        Material brow = handler.eyeBrow.GetComponent<Renderer>().material;
        Assert.Equal(Html("#B08850"), brow.GetColor("_Color"));
        Assert.Equal("Eyebrow_07", brow.GetTexture("_EyebrowTex").name);
    }

    [Fact]
    public void ABadColourLogsAndChangesNothing()
    {
        // The colour "pink" is not hex, so the colour parsing is expected to fail. The entry is
        // added to the shared StyleDB list only for this test.
        ItemDB bad = new ItemDB { index = 99, type = "cheekColor", color = "pink" };
        StyleDB.Items.Add(bad);
        StringWriter console = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(console);
        // The finally block restores the real console and removes the temporary item even if
        // AttachItem throws, so later tests see neither.
        try
        {
            handler.AttachItem(99, "cheekColor");
        }
        finally
        {
            Console.SetOut(stdout);
            StyleDB.Items.Remove(bad);
        }
        Assert.Contains("Color Parsing Error : pink", console.ToString());
        // The cheek colour must stay at Color.clear, showing that the failed parse wrote nothing.
        Assert.Equal(Color.clear, handler.baseBody.GetComponent<Renderer>().material.GetColor("_CheekColorColor"));
    }

    [Fact]
    public void FacialExpressionSetsTheBlendShapes()
    {
        // Expression 1 sets eye shape 0 to 100 and head shape 2 to 80. Expression 0 is then
        // expected to bring eye shape 0 back to 0.
        handler.AttachItem(1, "facial");
        Assert.Equal(100f, handler.eye.GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(0));
        Assert.Equal(80f, handler.baseHead.GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(2));
        handler.AttachItem(0, "facial");
        Assert.Equal(0f, handler.eye.GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(0));
    }

    [Fact]
    public void SittingAddsTheCameraModelHeightAndItemsFollowTheAnimation()
    {
        handler.AttachItem(34, "hair");
        // Preset 2 is set before the sitting animation is attached. The body is expected at y =
        // -0.1 (checked to 3 decimal places) and back at 0 once animation 0 is attached.
        handler.SetCameraPreset(2);
        handler.AttachItem(5, "animation");
        Assert.Equal(-0.1f, handler.baseBody.transform.position.y, 3);
        // The hair's animator text shows that worn items are switched to the body's animation
        // state, starting at time 0.
        Assert.Contains("state=Sit_Chair01 time=0", handler.currentHair.GetComponent<Animator>().ToString());
        handler.AttachItem(0, "animation");
        Assert.Equal(0f, handler.baseBody.transform.position.y, 3);
        Assert.Contains("state=Idle_Standard01", handler.baseBody.GetComponent<Animator>().ToString());
    }

    [Fact]
    public void EyeballSetsThePupilOffset()
    {
        handler.AttachItem(1, "eyeball");
        // Vector2 equality compares both floats exactly, so the offset must be exactly (0.1,
        // -0.05).
        Assert.Equal(new Vector2(0.1f, -0.05f), handler.basePupil.GetComponent<Renderer>().material.mainTextureOffset);
    }

    [Fact]
    public void RemoveItemUndoesWhatPuttingOnDid()
    {
        // The skirt gives a lower cloth whose "Blend" can be checked after the shoes come off.
        // Removing the shirt must also remove its linked NeckKara item and clear the neck
        // look-at's head.
        handler.AttachItem(1, "skirts");
        handler.AttachItem(1, "shirts");
        handler.AttachItem(1, "shoes");
        handler.RemoveItem(1, "shirts");
        handler.RemoveItem(1, "shoes");
        Assert.True(handler.upperBody.activeSelf);
        Assert.Null(handler.lookAtOuterNeck.solver.head.transform);
        Assert.Null(Child(handler.baseBody, "Shirts_01(Clone)"));
        Assert.Null(Child(handler.baseBody, "NeckKara_01(Clone)"));
        Assert.Equal(0f, handler.currentLowerCloth.GetComponent<Animator>().GetFloat("Blend"));

        // Taking off the one-piece must show the skirt again that putting it on had hidden.
        handler.AttachItem(1, "onepiece");
        handler.RemoveItem(1, "onepiece");
        Assert.True(handler.currentLowerCloth.activeSelf);
    }

    [Fact]
    public void RemovingAnItemThatIsNotOnChangesNothing()
    {
        handler.AttachItem(1, "skirts");
        // The hat was never put on and no one-piece is worn, so both calls must leave the skirt on
        // and the bare lower body still hidden.
        handler.RemoveItem(1, "hat");
        handler.RemoveItem(1, "onepiece");
        Assert.NotNull(Child(handler.baseBody, "Skirts_01(Clone)"));
        Assert.True(handler.currentLowerCloth.activeSelf);
        Assert.False(handler.lowerBody.activeSelf);
    }

    [Fact]
    public void RemoveAllTakesTheSavedItemsOffAndPutsTheDefaultsOn()
    {
        // The saved slots differ from the live state: only the hair is attached. RemoveAll must
        // clear the hair target and still leave skin Skin_00 and the Idle animation applied.
        Save(EquipPosition.Hair, 34, "hair");
        Save(EquipPosition.Skin, 0, "skin");
        Save(EquipPosition.Animation, 5, "animation");
        handler.AttachItem(34, "hair");
        handler.RemoveAll();
        Assert.Equal(0, handler.hairTarget.transform.childCount);
        Assert.Equal("Skin_00", handler.baseBody.GetComponent<Renderer>().material.GetTexture("_SkinTex").name);
        Assert.Contains("state=Idle_Standard01", handler.baseBody.GetComponent<Animator>().ToString());
    }

    [Fact]
    public void CameraPresetsKeepOrResetTheUsersTurn()
    {
        Transform orbiter = avatar.GetComponent<CameraControl>().orbiter;
        // Preset 1 puts the camera at z = -0.8 and the orbiter at height 1.5. The 45° yaw stands
        // in for a user turning the view.
        handler.SetCameraPreset(1);
        Assert.Equal(new Vector3(0, 0, -0.8f), CameraPosition);
        Assert.Equal(1.5f, orbiter.localPosition.y);
        orbiter.localRotation = Quaternion.Euler(0, 45, 0);
        // Hiding the menu moves the camera to z = -1 but keeps the user's 45° turn. Applying the
        // preset again resets the turn to identity.
        handler.SetMenuHide(true);
        Assert.Equal(new Vector3(0, 0, -1), CameraPosition);
        Assert.Equal(Quaternion.Euler(0, 45, 0), orbiter.localRotation);
        handler.SetCameraPreset(1);
        Assert.Equal(Quaternion.identity, orbiter.localRotation);
    }

    [Fact]
    public void ScreenShotModeHidesTheMenuAndRestores()
    {
        // Screenshot mode pulls the camera back to z = -4. Restoring must return to preset 2's
        // position (0, 0.1, -2.5), which this test also pins down.
        handler.SetCameraPreset(2);
        handler.SetScreenShotMode();
        Assert.True(handler.isHideMainMenu);
        Assert.Equal(new Vector3(0, 0, -4), CameraPosition);
        handler.RestoreScreenShotMode();
        Assert.False(handler.isHideMainMenu);
        Assert.Equal(new Vector3(0, 0.1f, -2.5f), CameraPosition);
    }

    [Fact]
    public void MakeUpModeSwapsToHair34AndRestores()
    {
        Save(EquipPosition.Hair, 1, "hair");
        handler.AttachItem(1, "hair");
        // Make-up mode must replace the saved hair 1 with hair 34 rather than add it (one child),
        // and use the preset-1 camera distance. Restoring brings back hair 1 and a zero camera
        // offset.
        handler.SetMakeUpMode();
        Assert.Equal("Hair_34(Clone)", handler.hairTarget.transform.GetChild(0).name);
        Assert.Equal(1, handler.hairTarget.transform.childCount);
        Assert.Equal(new Vector3(0, 0, -0.8f), CameraPosition);
        handler.RestoreMakeUpMode();
        Assert.Equal("Hair_01(Clone)", handler.hairTarget.transform.GetChild(0).name);
        Assert.Equal(1, handler.hairTarget.transform.childCount);
        Assert.Equal(Vector3.zero, CameraPosition);
    }

    [Fact]
    public void LookAtCameraTurnsBothLookAtsOnAndOff()
    {
        // Both look-at components must follow the flag, with the outer neck aimed at the main
        // camera's transform.
        handler.ToggleLookAtCamera(true);
        Assert.True(handler.GetLookAtCameraState());
        Assert.True(handler.lookAtHead.enabled && handler.lookAtOuterNeck.enabled);
        Assert.Same(Camera.main.transform, handler.lookAtOuterNeck.solver.target);
        handler.ToggleLookAtCamera(false);
        Assert.False(handler.GetLookAtCameraState());
        Assert.False(handler.lookAtHead.enabled || handler.lookAtOuterNeck.enabled);
    }

    [Fact]
    public void HeadScaleScalesHairTargetsParentAndTheClothsHead()
    {
        // The shirt is put on first so the outer neck solver has a head transform that
        // SetHeadScale can scale.
        handler.AttachItem(1, "shirts");
        handler.SetHeadScale(1.2f);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1.2f), handler.hairTarget.transform.parent.localScale);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1.2f), handler.lookAtOuterNeck.solver.head.transform.localScale);
    }

    [Fact]
    public void DestroyingTheAvatarRemovesTheSavedItems()
    {
        Save(EquipPosition.Hair, 34, "hair");
        Save(EquipPosition.UpperCloth, 1, "shirts");
        handler.AttachItem(34, "hair");
        handler.AttachItem(1, "shirts");
        // The handler's references to hairTarget and baseBody are still read after the destroy, to
        // check that the saved items were taken off.
        UnityEngine.Object.Destroy(avatar);
        Assert.Null(GameObject.Find("Avatar"));
        Assert.Equal(0, handler.hairTarget.transform.childCount);
        Assert.Null(Child(handler.baseBody, "NeckKara_01(Clone)"));
    }

    [Fact]
    public void PopupShowsTheMessageAndButtons()
    {
        NotifyPopupPanel panel = GameObject.Find("NotifyPopup").GetComponent<NotifyPopupPanel>();
        // Passing false is expected to show only the OK button.
        panel.SetState("Save this look?", false);
        Assert.Equal("Save this look?", panel.TextMessage.GetComponent<Text>().text);
        Assert.True(panel.OKButton.activeSelf);
        Assert.False(panel.NoButton.activeSelf);
        panel.UpdateText("Saved");
        Assert.Equal("Saved", panel.TextMessage.GetComponent<Text>().text);
    }

    [Fact]
    public void LoginRewardStartFillsTheWeek()
    {
        LoginReward reward = GameObject.Find("LoginReward").GetComponent<LoginReward>();
        // dailyRewards is private, so reflection reads it. Index 6 is the seventh day, which must
        // give 100 items, and its field is also read by reflection.
        Array week = (Array)typeof(LoginReward).GetField("dailyRewards", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(reward);
        Assert.Equal(7, week.Length);
        object day = week.GetValue(6);
        Assert.Equal(100, day.GetType().GetField("itemCount").GetValue(day));
    }
}
