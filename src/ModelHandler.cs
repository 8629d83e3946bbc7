/*
 * Dresses a character model by turning item records into either spawned prefabs, parented to body
 * anchor objects, or textures and colours handed to ColorChanger. Spawned objects are tracked in a
 * 40-slot array indexed by EquipPosition, while SaveData records what is equipped and StyleDB
 * supplies item definitions. AttachItem and RemoveItem dispatch on item type and follow linked
 * items recursively. Each new prefab gets the body Animator's controller and restarts at the
 * current animation state, so all parts move in step. Camera presets and sitting animations
 * together set the body's height, and makeup and screenshot modes back up and restore the camera
 * and hair.
 */
using UnityEngine;
using System.IO;

public class ModelHandler : MonoBehaviour
{
    /// <summary>
    /// Parent for most clothing, and the owner of the Animator whose controller and state every
    /// attached item copies.
    /// </summary>
    public GameObject baseBody;
    /// <summary>
    /// Hidden while an upper cloth is worn and shown again when it is removed; lowerBody does the
    /// same for the lower cloth.
    /// </summary>
    public GameObject upperBody;
    public GameObject lowerBody;

    /// <summary>
    /// Anchor for hair and hats; SetHeadScale scales its parent so these items follow the head
    /// size.
    /// </summary>
    public GameObject hairTarget;
    public GameObject shoeTarget;
    public GameObject leftHand;
    public GameObject rightHand;
    /// <summary>
    /// Looked up by the name "BG_Loc" in Start, and again in AttachModelItem if it is still null
    /// then.
    /// </summary>
    protected GameObject background_loc;
    #region PrefabsForFacial

    public GameObject baseHead;//head
    public GameObject eye;
    public GameObject eyeBrow;
    public GameObject eyeLid;
    public GameObject basePupil;

    #endregion

    /// <summary>
    /// Both IK components target the main camera when ToggleLookAtCamera is on; the outer neck's
    /// head transform is pointed at the "Head" bone of the equipped upper cloth.
    /// </summary>
    public RootMotion.FinalIK.LookAtIK lookAtHead;
    public RootMotion.FinalIK.LookAtIK lookAtOuterNeck;
    private bool blookAtCamera;
    /// <summary>
    /// The body's Y is this animation offset, plus ModelOffsetY_CameraMode only while a sitting
    /// motion plays. Example: animation 0.2 and camera mode 0.5 give Y 0.7 when sitting and 0.2
    /// otherwise.
    /// </summary>
    private float ModelOffsetY_Animation;
    private float ModelOffsetY_CameraMode;
    private bool isSittingMotion;
    private bool prevMenuHide;
    private CameraDB curSelectedCameraPreset;
    /// <summary>
    /// Set only by the one-argument SetCameraPreset, and reused by SetMenuHide to re-apply the same
    /// preset.
    /// </summary>
    private int curSelectedIndexCameraPreset;
    public bool isHideMainMenu;
    private GameObject myNeckObject;
    private bool bOnLookAtCamera;
    /// <summary>
    /// Written to the "Blend" float of every animator. It comes from the shoe's offset_y and goes
    /// back to 0 when the shoe is removed.
    /// </summary>
    private float shoesAngle;

    #region AttachedItemInstances

    /// <summary>
    /// One slot per EquipPosition cast to int. Every loop here runs 0 to 39, so positions must stay
    /// below 40. Texture and colour items never fill a slot.
    /// </summary>
    private GameObject[] currentItem = new GameObject[40];

    /// <summary>
    /// State name that SetAnimatorTime replays on each item's animator; SetAnimation replaces it.
    /// </summary>
    protected string currentAnimName = "Run_Inplace_femaleStandard01";

    #endregion
    /// <summary>
    /// Hair ID saved when makeup mode starts; -1 means no hair was worn.
    /// </summary>
    private int prevHairStyle = -1;
    private float headScale = 1f;

    /// <summary>
    /// Removes every item that SaveData lists as equipped, destroying spawned objects and following
    /// linked items. The loop only reads SaveData.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < 40; i++)
        {
            ItemState s = SaveData.Instance.GetItemState((EquipPosition)i);
            if (s != null && s.equipItemID != -1)
            {
                RemoveItem(s.equipItemID, s.equipItemType);
            }
        }
    }
    private GameObject GetCurrentItem(EquipPosition pos)
    {
        return currentItem[(int)pos];
    }
    private void SetCurrentItem(EquipPosition pos, GameObject newItem)
    {
        currentItem[(int)pos] = newItem;
    }
    /// <summary>
    /// Named views onto the slot array. Setting one replaces the reference without destroying the
    /// previous object.
    /// </summary>
    public GameObject currentHair
    {
        get
        {
            return GetCurrentItem(EquipPosition.Hair);
        }
        set
        {
             SetCurrentItem(EquipPosition.Hair, value);
        }
    }
    public GameObject currentHat
    {
        get
        {
            return GetCurrentItem(EquipPosition.Hat);
        }
        set
        {
            SetCurrentItem(EquipPosition.Hat, value);
        }
    }
    public GameObject currentShoe
    {
        get
        {
            return GetCurrentItem(EquipPosition.Shoe);
        }
        set
        {
            SetCurrentItem(EquipPosition.Shoe, value);
        }
    }
    public GameObject currentUpperCloth
    {
        get
        {
            return GetCurrentItem(EquipPosition.UpperCloth);
        }
        set
        {
            SetCurrentItem(EquipPosition.UpperCloth, value);
        }
    }
    public GameObject currentMiddleCloth
    {
        get
        {
            return GetCurrentItem(EquipPosition.MiddleCloth);
        }
        set
        {
            SetCurrentItem(EquipPosition.MiddleCloth, value);
        }
    }
    public GameObject currentLowerCloth
    {
        get
        {
            return GetCurrentItem(EquipPosition.LowerCloth);
        }
        set
        {
            SetCurrentItem(EquipPosition.LowerCloth, value);
        }
    }

    void Start()
    {
        // Cached once here; AttachModelItem needs it to parent background items.
        background_loc=GameObject.Find("BG_Loc");
        if (background_loc == null)
        {
            Logger.LogError("can't find background location!");

        }
    }


    /// <summary>
    /// Chooses an anchor by type: hair and hat go to hairTarget, shoe and socks go to shoeTarget,
    /// and every other type goes to baseBody.
    /// </summary>
    protected GameObject findTargetLoc(string itemType)
    {
        switch (itemType)
        {
            case "hair":
            case "hat":
                return hairTarget;
            case "shoe":
            case "socks":
                return shoeTarget;
            default:
                return baseBody;

        }
    }
    /// <summary>
    /// Builds the Resources folder for an item's type, and the caller appends the prefab or texture
    /// name. Example: "skirts" gives "Item/Cloths/". An unknown type logs an error and returns
    /// "Item/" alone.
    /// </summary>
    protected string LoadItemPath(ItemDB itemDB)
    {
        string resourcePath = "Item/";
        switch (itemDB.type)
        {
            case "hair":
                resourcePath += "Hair/";
                break;
            case "shirts":
            case "shoes":
            case "cloths":
            case "onepiece":
            case "skirts":
            case "socks":
                resourcePath += "Cloths/";
                break;
            case "hat":
            case "left_bracelet":
            case "right_bracelet":
            case "earring":
            case "glasses":
            case "necklace":
                resourcePath += "Accesary/";
                break;
            case "skin":
            case "eyebrow":
            case "mascara":
            case "eyeshadow":
            case "eyeshadowColor":
            case "cheek":
            case "lens":
            case "lips":
            case "tatoo":
            case "ear":
                resourcePath += "Makeup/";
                break;
            case "underwear":
                resourcePath += "Underwear/";
                break;
            case "neck_kara":
                resourcePath += "AttachItem/";
                break;
            case "bg":
                resourcePath += "Background/";
                break;
            default:
                Logger.LogError("ItemType Path is not defined : " + itemDB.type);
                break;
        }
        return resourcePath;
    }

    private void DestroyObject(GameObject target)
    {
        if (target != null)
        {

            // Destroy takes effect at the end of the frame, so the object still exists during the
            // rest of this call.
            GameObject.Destroy(target);
            target = null;
        }
    }
    //기본적으로 붙어있는거...
    public bool bHasDefaultItemCategory(string itemType)
    {
        // Returns true for exactly the fourteen positions that SetDefaultItem handles, so the two
        // switches must be kept in step.
        EquipPosition type = SaveData.ItemTypeToPos(itemType);
        switch (type)
        {
            case EquipPosition.Eyebrow:
            case EquipPosition.Mascara:
            case EquipPosition.Eyeshadow:
            case EquipPosition.Cheek:
            case EquipPosition.Lens:
            case EquipPosition.Lips:
            case EquipPosition.Tatoo:
            case EquipPosition.Facial:
            case EquipPosition.Animation:
            case EquipPosition.UnderWear:
            case EquipPosition.Skin:
            case EquipPosition.EyeshadowColor:
            case EquipPosition.Eyeball:
            case EquipPosition.CheekColor:
                return true;
        }
        return false;
    }

    public void SetDefaultItem(int itemID, string itemType)
    {
        // The position alone picks a fixed item ID. Eyebrow and Animation pass a literal type
        // string, and the other cases pass itemType through. Positions not listed do nothing.
        EquipPosition type = SaveData.ItemTypeToPos(itemType);
        switch (type)
        {
            case EquipPosition.Eyebrow:
                AttachItem(7, "eyebrow");
                break;
            case EquipPosition.Animation:
                AttachItem(0, "animation");
                break;
            case EquipPosition.Mascara:
                AttachItem(268, itemType);
                break;
            case EquipPosition.Skin:
                AttachItem(0, itemType);
                break;
            case EquipPosition.EyeshadowColor:
                AttachItem(8, itemType);
                break;
            case EquipPosition.Eyeshadow:
                AttachItem(0, itemType);
                break;
            case EquipPosition.Cheek:
                AttachItem(2, itemType);
                break;
            case EquipPosition.CheekColor:
                AttachItem(20, itemType);
                break;
            case EquipPosition.Lens:
                AttachItem(41, itemType);
                break;
            case EquipPosition.Lips:
                AttachItem(8, itemType);
                break;
            case EquipPosition.UnderWear:
                AttachItem(12, itemType);
                break;
            case EquipPosition.Eyeball:
                AttachItem(0, itemType);
                break;
            case EquipPosition.Facial:
                AttachItem(0, itemType);
                break;
            case EquipPosition.Tatoo:
                AttachItem(6, itemType);
                break;
        }
    }

    public void RemoveItem(int itemID, string itemType)
    {
        EquipPosition pos = SaveData.ItemTypeToPos(itemType);

        //텍스쳐라면 Target Obj에 attach하지.. 않았다..!
        if(!StyleDB.IsTextureType(itemType))
            DestroyObject(GetCurrentItem(pos));
        // The slot is cleared for every type, including texture types whose slot was never filled.
        SetCurrentItem(pos, null);
        // Undoes what AttachModelItem did for these positions: it shows the body part again,
        // releases the neck bone that belonged to the destroyed cloth, and resets the shoe blend.
        switch (pos)
        {
            case EquipPosition.LowerCloth:
                lowerBody.SetActive(true);
                break;
            case EquipPosition.UpperCloth:
                upperBody.SetActive(true);
                myNeckObject = null;
                lookAtOuterNeck.solver.head.transform = null;
                break;
            case EquipPosition.Shoe:
                shoesAngle = 0f;
                // The reset angle has to be pushed to the body and to every remaining item, or
                // their animators keep the old blend.
                SyncShoesAngleAll();
                break;
        }
        // The linked item is undone by its code. An index of 0 or more is removed recursively. An
        // index of -2 means AttachItem hid the object at add_type_1, so it is shown and resynced
        // with the body.
        ItemDB itemDB = StyleDB.GetItemDB(itemID, itemType);
        if (itemDB != null)
        {
            if (itemDB.add_index_1 >= 0)
            {
                RemoveItem(itemDB.add_index_1, itemDB.add_type_1);
            }
            else if(itemDB.add_index_1 == -2)
            {
                //드레스의 경우 서로 숨기고 보여주기 한다. 윗옷과 치마를 벗을 때... 먼저 CASE
                EquipPosition posAttachItem = SaveData.ItemTypeToPos(itemDB.add_type_1);
                // This tests the removed item's own type, not add_type_1.
                if (!StyleDB.IsTextureType(itemType) )
                {
                    GameObject currentModelItem = GetCurrentItem(posAttachItem);
                    if (currentModelItem != null)
                    {
                        currentModelItem.SetActive(true);// Undies
                        SyncAnimationTime(currentModelItem);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Works in two passes. The first strips every equipped item. The second re-applies defaults
    /// for positions still recorded in SaveData, and SetDefaultItem ignores non-default positions.
    /// Defaults go last so the first pass cannot remove them.
    /// </summary>
    public void RemoveAll()
    {
        for (int i = 0; i < 40; i++)
        {
            ItemState s = SaveData.Instance.GetItemState((EquipPosition)i);
            if (s !=null && s.equipItemID != -1)
                RemoveItem(s.equipItemID, s.equipItemType);
        }
        for (int i = 0; i < 40; i++)
        {
            ItemState s = SaveData.Instance.GetItemState((EquipPosition)i);
            if (s != null && s.equipItemID != -1)
                SetDefaultItem(s.equipItemID, s.equipItemType);
        }

        // Frees loaded prefabs and textures that no longer have a reference after the removals.
        Resources.UnloadUnusedAssets();
    }
    public void AttachItem(int itemID, string itemType, Color color1, Color color2)
    {
        AttachItem(itemID, itemType);
    }
    protected void ApplyTextureItem(ItemDB itemDB)
    {
        // A failed load gives a null texture through "as", and that null is still passed on to
        // ColorChanger.
        string resoucePath = LoadItemPath(itemDB) + itemDB.tex_name;
        Texture resouceTexture = Resources.Load(resoucePath) as Texture;
        EquipPosition pos = SaveData.ItemTypeToPos(itemDB.type);

        gameObject.GetComponent<ColorChanger>().ApplyTexture(pos, resouceTexture);
    }

    /// <summary>
    /// Spawns an item's prefab and records it in its slot before parenting it by position.
    /// SyncAnimationTime then places it at its parent's origin and aligns its animation. Last, the
    /// equipped skin is attached again so the skin texture or colour also covers the new object.
    /// </summary>
    protected void AttachModelItem(ItemDB itemDB)
    {
        string resoucePath = LoadItemPath(itemDB) + itemDB.prefab_name;
        Logger.Log("Load Resource with path : " + resoucePath);

        GameObject newItemObj = Instantiate(Resources.Load(resoucePath) as GameObject);
        if (null == newItemObj)
        {
            Logger.LogError("Resource with path : " + resoucePath + "is null");
        }
        EquipPosition pos = SaveData.ItemTypeToPos(itemDB.type);
        SetCurrentItem(pos, newItemObj);
        switch (pos) {
            //Head
            case EquipPosition.Hair:
            case EquipPosition.Hat:
                newItemObj.transform.parent = hairTarget.transform;
                newItemObj.transform.localScale = Vector3.one;
                break;
            //Body
            case EquipPosition.LowerCloth:
                lowerBody.SetActive(false);
                newItemObj.transform.parent = baseBody.transform;
                newItemObj.transform.localScale = Vector3.one;
                break;
            // Upper cloth replaces the body mesh and carries its own "Head" bone, which the outer
            // neck IK must follow. The equipped underwear texture is applied again and the head is
            // scaled to 0.9.
            case EquipPosition.UpperCloth:
                upperBody.SetActive(false);
                newItemObj.transform.parent = baseBody.transform;
                CheckMyNeck(newItemObj);
                lookAtOuterNeck.solver.head.transform = myNeckObject.transform;
                ItemState underWear = SaveData.Instance.GetItemState(EquipPosition.UnderWear);
                if (underWear.equipItemID != -1)
                {
                    ApplyTextureItem(StyleDB.GetItemDB(underWear.equipItemID, underWear.equipItemType));
                }
                SetHeadScale(0.9f);
                break;
            case EquipPosition.Shoe:
                newItemObj.transform.parent = shoeTarget.transform;
                newItemObj.transform.localScale = Vector3.one;
                // The shoe angle is set here but is applied only when SyncAnimationTime below
                // writes Blend.
                shoesAngle = itemDB.offset_y;
                break;
            //Hands
            case EquipPosition.BraceletLeft:
                newItemObj.transform.parent = leftHand.transform;
                newItemObj.transform.localScale = Vector3.one;
                break;
            case EquipPosition.BraceletRight:
                newItemObj.transform.parent = rightHand.transform;
                newItemObj.transform.localScale = Vector3.one;
                break;
            //HeadAttached
            case EquipPosition.Glasses:
            case EquipPosition.Earring:
                newItemObj.transform.parent = baseHead.transform;
                newItemObj.transform.localScale = Vector3.one;
                break;
            case EquipPosition.Background:
                if (background_loc == null)
                {
                    Logger.LogError("can't find background location!");
                    background_loc=GameObject.Find("BG_Loc");
                }
                // SetParent keeps world position, but SyncAnimationTime resets the local position
                // to zero afterwards.
                newItemObj.transform.SetParent(background_loc.transform);
                break;
            default:
                newItemObj.transform.parent = baseBody.transform;
                break;
        }
        if (newItemObj != null)
        {
            SyncAnimationTime(newItemObj);
        }
        else
        {
            Logger.LogError("Attach item failed with id :" + itemDB.index + " type : " + itemDB.type);
        }
        // Requires that the saved skin is a texture or colour type, because it is applied again
        // after each model item.
        ItemState skin = SaveData.Instance.GetItemState(EquipPosition.Skin);
        if (skin != null && skin.equipItemID != -1)
        {
            AttachItem(skin.equipItemID, skin.equipItemType);
        }
    }
    /*신체의 일부 변경당하는 경우.
     * 눈썹, 피부색, 애니메이션 등..
    */
    public void AttachItem(int itemID, string itemType)
    {
        // A type can run more than one branch: texture, then colour, then one of facial,
        // animation, eyeball or model. A model is spawned only when the type is neither a colour
        // type nor a texture type.
        ItemDB itemDB = StyleDB.GetItemDB(itemID, itemType);
        if (StyleDB.IsTextureType(itemType))
        {
            ApplyTextureItem(itemDB);
        }

        if (StyleDB.IsColorType(itemType))
        {
            Color targetColor;
            // itemDB.color is an HTML colour string such as "#FF0000". If it does not parse, the
            // error is logged and nothing changes.
            if (ColorUtility.TryParseHtmlString(itemDB.color, out targetColor))
            {
                gameObject.GetComponent<ColorChanger>().ApplyColor(SaveData.ItemTypeToPos(itemDB.type), targetColor);
            }
            else
                Logger.LogError("Color Parsing Error : " + itemDB.color);
        }

        if ("facial" == itemType)
        {
            // Expressions are looked up by index equal to itemID, not through itemDB.
            ExpressionDB target = StyleDB.Expressions.Find(elem => { return itemID == elem.index; });
            SetFacialExpressionValue(target);
        }
        else if ("animation" == itemType)
        {
            ModelOffsetY_Animation = itemDB.offset_y;
            // Only animation entries with index 5 or 6 count as sitting, and only these add the
            // camera-mode offset to the body height.
            if (itemDB.index == 5 || itemDB.index == 6)
                isSittingMotion = true;
            else
                isSittingMotion = false;

            if (isSittingMotion)
                baseBody.transform.position = new Vector3(baseBody.transform.position.x, ModelOffsetY_Animation + ModelOffsetY_CameraMode, baseBody.transform.position.z);
            else
                baseBody.transform.position = new Vector3(baseBody.transform.position.x, ModelOffsetY_Animation, baseBody.transform.position.z);
            // prefab_name holds the Animator state name for animation items.
            SetAnimation(itemDB.prefab_name);
        }
        else if ("eyeball" == itemType)
        {
            EyeballDB target = StyleDB.Eyeballs.Find(elem => { return elem.index == itemID; });
            // The eyeball entry provides UV tiling and offset values, which ColorChanger applies.
            gameObject.GetComponent<ColorChanger>().ApplyEyeSight(target.tiling_x, target.tiling_y, target.offset_x, target.offset_y);
        }
        else if (!StyleDB.IsColorType(itemType) && !StyleDB.IsTextureType(itemType))
        {
            AttachModelItem(itemDB);
        }

        // An index of 0 or more attaches the linked item recursively. An index of -2 hides the
        // model at add_type_1 (such as undies under a dress), and RemoveItem reverses this.
        if (itemDB != null)
        {
            if (itemDB.add_index_1 >= 0)
            {
                AttachItem(itemDB.add_index_1, itemDB.add_type_1);
            }
            else if (itemDB.add_index_1 == -2)
            {
                //드레스의 경우 서로 숨기고 보여주기 한다.
                EquipPosition posAttachItem = SaveData.ItemTypeToPos(itemDB.add_type_1);
                if (!StyleDB.IsTextureType(itemType))
                {
                    GameObject currentModelItem = GetCurrentItem(posAttachItem);
                    if (currentModelItem != null)
                    {
                        currentModelItem.SetActive(false);// Undies
                    }
                }
            }
        }

        // Runs after AttachModelItem so that currentHair already holds the new hair. Four shader
        // colours come from the palette that SaveData.HairPaletteIndex selects.
        if (itemType == "hair")
        {
            PaletteDB hairColor = StyleDB.Palettes.Find(elem => { return elem.index == SaveData.Instance.HairPaletteIndex; });
            Color color;
            ColorUtility.TryParseHtmlString(hairColor.hair_color, out color);
            Color color2;
            ColorUtility.TryParseHtmlString(hairColor.hair_color2, out color2);
            Color color3;
            ColorUtility.TryParseHtmlString(hairColor.hair_rimColor, out color3);
            Color color4;
            ColorUtility.TryParseHtmlString(hairColor.hair_specularColor, out color4);

            SetHairShader("_Color", color);
            SetHairShader("_Color2", color2);
            SetHairShader("_RimColor", color3);
            SetHairShader("_SpecularColor", color4);
        }
        if (itemType == "eyebrow")
        {
            Color color2;
            // Uses the palette chosen by BrowPaletteIndex and tints the eyeBrow face object, not a
            // slot item.
            PaletteDB paletteElem = StyleDB.Palettes.Find(elem => { return elem.index == SaveData.Instance.BrowPaletteIndex; });
            ColorUtility.TryParseHtmlString(paletteElem.brow_color, out color2);
            SetEyebrowColor(color2);
        }
    }

    private void SetHairShader(string _name, Color _color)
    {
        if (currentHair != null)
        {
            // Renderer.material gives this hair its own material instance, so other objects that
            // share the material are unchanged.
            Renderer ren = currentHair.GetComponentInChildren<Renderer>();
            ren.material.SetColor(_name, _color);
        }
    }
    private void SetEyebrowColor(Color color)
    {
        if (eyeBrow != null)
        {
            Renderer ren = eyeBrow.GetComponentInChildren<Renderer>();
            ren.material.SetColor("_Color", color);
        }
    }
    private void SetAnimatorTime(GameObject target, float time = 0f)
    {
        if (target != null)
        {
            // Restarts the animator at currentAnimName on layer 0 from time 0 and sets Blend.
            // Update(0) applies that pose in the same frame.
            Animator targetanimator = target.GetComponent<Animator>();
            if (targetanimator != null)
            {
                targetanimator.PlayInFixedTime(currentAnimName, 0, 0f);
                targetanimator.SetFloat("Blend", shoesAngle);
                targetanimator.Update(0);
            }
        }
    }

    protected void SetAnimation(string stateName)
    {
        Logger.Log("SetAnimation : " + stateName);
        currentAnimName = stateName;
        //update all of the child animator state
        Animator animator = baseBody.GetComponent<Animator>();
        // Layer -1 restarts the body on every layer, and then each slot object is restarted so all
        // of them begin together.
        animator.Play(stateName, -1, 0f);
        SyncAnimationAll();

    }
    protected void SyncShoesAngleAll()
    {
        Animator animator = baseBody.GetComponent<Animator>();
        animator.SetFloat("Blend", shoesAngle);
        // The same shoe blend is written to every spawned item that has an Animator.
        for (int i = 0; i < 40; i++)
        {
            GameObject obj = GetCurrentItem((EquipPosition)i);
            if (null != obj)
            {
                Animator targetanimator = obj.GetComponent<Animator>();
                if (targetanimator != null)
                {
                    targetanimator.SetFloat("Blend", shoesAngle);
                }
            }
        }
    }
    protected void SyncAnimationAll()
    {
        // Every object restarts at time 0 within one call, which keeps them in step with the body.
        for (int i = 0; i < 40; i++)
        {
            GameObject obj = GetCurrentItem((EquipPosition)i);
            if (null!=obj)
            {
                SetAnimatorTime(obj);
            }
        }
    }
    protected void SyncAnimationTime(GameObject obj)
    {
        // Requires a non-null obj. The item is placed at its parent's origin and takes the body's
        // controller, so it can play the same state names.
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        Animator target = baseBody.GetComponent<Animator>();
        Animator targetanimator = obj.GetComponent<Animator>();
        if (targetanimator != null)
        {
            targetanimator.runtimeAnimatorController = target.runtimeAnimatorController;
        }
        SetAnimatorTime(baseBody);
        SyncAnimationAll();
    }
    protected void SetBlendShapeWeight(GameObject obj, int index, float value)
    {
        // Clears every blend shape and then sets one. Example: index 3 with value 80 leaves only
        // shape 3, at 80. Index -1 leaves the mesh neutral.
        SkinnedMeshRenderer smr = obj.GetComponent<SkinnedMeshRenderer>();
        Mesh mesh = smr.sharedMesh;
        for (int i = 0; i < mesh.blendShapeCount; i++)
        {
            smr.SetBlendShapeWeight(i, 0);
        }
        if (index != -1)
            smr.SetBlendShapeWeight(index, value);
    }

    protected void SetDefaultExpression(GameObject obj)
    {
        // Needs a SkinnedMeshRenderer on obj itself and resets all of its shapes to 0.
        SkinnedMeshRenderer smr = obj.GetComponent<SkinnedMeshRenderer>();
        Mesh mesh = smr.sharedMesh;
        for (int i = 0; i < mesh.blendShapeCount; i++)
        {
            smr.SetBlendShapeWeight(i, 0);
        }
    }
    protected void SetFacialExpressionValue(ExpressionDB db)
    {
        // Each of the four face meshes shows at most one shape from the expression row.
        SetBlendShapeWeight(eye, db.eye, db.eye_value);
        SetBlendShapeWeight(eyeBrow, db.eyebrow, db.eyebrow_value);
        SetBlendShapeWeight(eyeLid, db.eyelashes, db.eyelashes_value);
        SetBlendShapeWeight(baseHead, db.mouth, db.mouth_value);
    }

    public void SetScreenShotMode()
    {
        // The camera is backed up first, and the menu is forced hidden before the preset is
        // applied so that the second position set is used.
        gameObject.GetComponent<CameraControl>().BackupCamera();
        prevMenuHide = isHideMainMenu;
        isHideMainMenu = true;
        SetCameraPreset(0, true);
    }
    public void RestoreScreenShotMode()
    {
        // Only the menu flag and the camera are restored; the body height is not recomputed here.
        isHideMainMenu = prevMenuHide;
        gameObject.GetComponent<CameraControl>().RestoreCamera();
    }
    public void SetMakeUpMode()
    {
        // SaveData is not changed, so the saved hair ID is still available for RestoreMakeUpMode.
        ItemState hair = SaveData.Instance.GetItemState(EquipPosition.Hair);
        prevHairStyle = hair.equipItemID;
        if (prevHairStyle != -1)
        {
            RemoveItem(-1, "hair");
            AttachItem(34, "hair");
        }
        gameObject.GetComponent<CameraControl>().BackupCamera();
        SetCameraPreset(1, true);
    }
    public void RestoreMakeUpMode()
    {
        // Whatever hair is present is removed before the saved style, if there was one, is
        // attached again.
        RemoveItem(-1, "hair");
        if (prevHairStyle != -1)
        {
            AttachItem(prevHairStyle, "hair");
        }
        gameObject.GetComponent<CameraControl>().RestoreCamera();
    }
    public void SetCameraPreset(int _index, bool _resetUserSetting)
    {
        // The x1 values are used when the menu is shown and the x2 values when it is hidden; the
        // matching model height becomes the camera-mode offset.
        curSelectedCameraPreset = StyleDB.CameraSettings.Find(elem => { return elem.index == _index; });
        CameraControl cameraControl = gameObject.GetComponent<CameraControl>();
        if (isHideMainMenu)
        {
            cameraControl.SetCamera(new Vector3(curSelectedCameraPreset.pos_x2, curSelectedCameraPreset.pos_y2, curSelectedCameraPreset.pos_z2), curSelectedCameraPreset.orbiterHeight2_y, _resetUserSetting);
            ModelOffsetY_CameraMode = curSelectedCameraPreset.modelHeight2_y;
        }
        else
        {
            cameraControl.SetCamera(new Vector3(curSelectedCameraPreset.pos_x1, curSelectedCameraPreset.pos_y1, curSelectedCameraPreset.pos_z1), curSelectedCameraPreset.orbiterHeight1_y, _resetUserSetting);
            ModelOffsetY_CameraMode = curSelectedCameraPreset.modelHeight1_y;
        }
        // Same height rule as the animation branch. Example: an animation offset of 0.2 and a
        // model height of 0.5 give 0.7 only while sitting.
        if (isSittingMotion)
            baseBody.transform.position = new Vector3(baseBody.transform.position.x, ModelOffsetY_Animation + ModelOffsetY_CameraMode, baseBody.transform.position.z);
        else
            baseBody.transform.position = new Vector3(baseBody.transform.position.x, ModelOffsetY_Animation, baseBody.transform.position.z);
    }
    public void SetCameraPreset(int _index)
    {
        // Only this overload stores the index, which SetMenuHide later re-applies.
        curSelectedIndexCameraPreset = _index;
        SetCameraPreset(_index, true);
    }
    public void SetMenuHide(bool _bToggle)
    {
        isHideMainMenu = _bToggle;
        // Re-applies the stored preset for the new menu state with false, so the user's camera
        // setting is not reset.
        SetCameraPreset(curSelectedIndexCameraPreset, false);
    }
    public void CheckMyNeck(GameObject _targetObject)
    {
        // Cleared first so that a cloth without a "Head" child leaves it null.
        myNeckObject = null;
        FindNeck(_targetObject);
    }
    /// <summary>
    /// Depth-first search of _parent's descendants, which stores a child named "Head" in
    /// myNeckObject.
    /// </summary>
    public void FindNeck(GameObject _parent)
    {
        if (_parent.transform.childCount <= 0)
            return;
        for (int i = 0; i < _parent.transform.childCount; i++)
        {
            Transform child = _parent.transform.GetChild(i);
            if (child.name == "Head")
            {
                myNeckObject = child.gameObject;
                return;
            }
            FindNeck(child.gameObject);
        }
    }
    public void ToggleLookAtCamera(bool _bOn)
    {
        bOnLookAtCamera = _bOn;
        if (_bOn)
        {
            // Both solvers target Camera.main's transform, so a main camera must exist when this
            // is turned on.
            lookAtHead.solver.target = Camera.main.transform;
            lookAtHead.enabled = true;
            lookAtOuterNeck.solver.target = Camera.main.transform;
            lookAtOuterNeck.enabled = true;
        }
        else
        {
            lookAtHead.enabled = false;
            lookAtOuterNeck.enabled = false;
        }
    }
    public bool GetLookAtCameraState()
    {
        return bOnLookAtCamera;
    }
    public void SetHeadScale(float _scale)
    {
        headScale = _scale;
        if (myNeckObject != null)
        {
            // The Head bone and hairTarget's parent get the same uniform scale, so hair and hats
            // stay matched to the head.
            myNeckObject.transform.localScale = new Vector3(headScale, headScale, headScale);
        }
        hairTarget.transform.parent.localScale = new Vector3(headScale, headScale, headScale);
    }

}
