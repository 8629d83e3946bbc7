/*
 * Builds the object tree the example runs against and publishes its roots in Roots, which Program
 * searches and prints. Build tears down the previous roots and creates the camera orbiter, a
 * background anchor, the avatar with its ModelHandler fields wired to its parts, the notify popup
 * and the login reward. Only then does it send Start through every hierarchy. Child and Face
 * create named children under a parent, and Face also gives the child a SkinnedMeshRenderer with a
 * three-shape mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RootMotion.FinalIK;

/// <summary>
/// What the Unity scene holds, with ModelHandler's fields pointing at it as the inspector would.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Each Build replaces the whole list; Program also removes the avatar from it after destroying
    /// it.
    /// </summary>
    public static List<GameObject> Roots = new List<GameObject>();

    /// <summary>
    /// Destroys the scene built before, builds a new one and calls Start on every object, as Unity
    /// does before the first frame. Returns the avatar.
    /// </summary>
    public static GameObject Build()
    {
        // The old roots get their OnDestroy before the new scene exists; on the first call Roots
        // is empty and this does nothing.
        foreach (GameObject root in Roots)
            Object.Destroy(root);

        GameObject orbiter = new GameObject("Orbiter");
        // This is the only camera built, so Camera.main resolves to it. CameraControl moves the
        // orbiter's height and rotation and this camera's local position.
        Child(orbiter, "Main Camera").AddComponent<Camera>();
        GameObject bgLoc = new GameObject("BG_Loc");

        GameObject avatar = new GameObject("Avatar");
        ModelHandler handler = avatar.AddComponent<ModelHandler>();
        avatar.AddComponent<ColorChanger>();
        avatar.AddComponent<CameraControl>().orbiter = orbiter.transform;
        // Two LookAtIK components sit on one object, so a lookup by type reaches only the first;
        // ModelHandler holds each one through its own field.
        handler.lookAtHead = avatar.AddComponent<LookAtIK>();
        handler.lookAtOuterNeck = avatar.AddComponent<LookAtIK>();
        handler.baseBody = Child(avatar, "Body");
        handler.baseBody.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "AvatarController" };
        handler.baseBody.AddComponent<Renderer>();
        handler.upperBody = Child(handler.baseBody, "UpperBody");
        handler.upperBody.AddComponent<Renderer>();
        handler.lowerBody = Child(handler.baseBody, "LowerBody");
        handler.lowerBody.AddComponent<Renderer>();
        // HairTarget hangs under an intermediate HeadScale object, not directly under Body.
        handler.hairTarget = Child(Child(handler.baseBody, "HeadScale"), "HairTarget");
        handler.shoeTarget = Child(handler.baseBody, "ShoeTarget");
        handler.leftHand = Child(handler.baseBody, "LeftHand");
        handler.rightHand = Child(handler.baseBody, "RightHand");
        handler.baseHead = Face(handler.baseBody, "Head");
        handler.eye = Face(handler.baseHead, "Eye");
        handler.eyeBrow = Face(handler.baseHead, "EyeBrow");
        handler.eyeLid = Face(handler.baseHead, "EyeLid");
        handler.basePupil = Child(handler.baseHead, "Pupil");
        handler.basePupil.AddComponent<Renderer>();
        // Only the head IK gets a head bone here, and both IK components start disabled.
        handler.lookAtHead.solver.head.transform = handler.baseHead.transform;
        handler.lookAtHead.enabled = false;
        handler.lookAtOuterNeck.enabled = false;

        GameObject popup = new GameObject("NotifyPopup");
        NotifyPopupPanel panel = popup.AddComponent<NotifyPopupPanel>();
        panel.TextMessage = Child(popup, "TextMessage");
        panel.TextMessage.AddComponent<Text>();
        panel.OKButton = Child(popup, "OKButton");
        panel.NoButton = Child(popup, "NoButton");

        GameObject loginReward = new GameObject("LoginReward");
        loginReward.AddComponent<LoginReward>();

        // Start is sent only after every object and field above is in place, root by root in this
        // order: orbiter, BG_Loc, avatar, popup, login reward.
        Roots = new List<GameObject> { orbiter, bgLoc, avatar, popup, loginReward };
        foreach (GameObject root in Roots)
            Start(root);
        return avatar;
    }

    /// <summary>
    /// A parent gets Start before its children, and each child's subtree is done in child order.
    /// SendMessage calls a parameterless Start, private ones too, and skips behaviours that have
    /// none.
    /// </summary>
    private static void Start(GameObject obj)
    {
        obj.SendMessage("Start");
        for (int i = 0; i < obj.transform.childCount; i++)
            Start(obj.transform.GetChild(i).gameObject);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // The child keeps a zero local position, so it sits at its parent's position.
        child.transform.parent = parent.transform;
        return child;
    }

    private static GameObject Face(GameObject parent, string name)
    {
        GameObject face = Child(parent, name);
        // Three blend shapes make the printout list weights for indices 0 to 2; a weight that was
        // never set prints as 0.
        face.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { blendShapeCount = 3 };
        return face;
    }
}
