/*
 * Runs the main editing view: Start sizes the immediate-mode UI and loads its textures from
 * Resources, and OnGUI redraws each frame the pot and plant buttons, the ambient, light and
 * background panels and plant deletion, toggling the Setting object through Common.sceneName. Pots
 * (children tagged "container") and plants (tagged "plant") are cloned from templates under this
 * object, and plants sit on world-space targets that arrive through updateplanttargets. Held edit
 * buttons call Common.setEdit; on_changing previews a value in parms via UpdateState, on_changed
 * keeps the last preview and on_editfinished closes the panel. ShadowPrj is told to rebuild its
 * command buffer after pot or plant changes.
 */
using UnityEngine;
using System;
public class MainScene : MonoBehaviour {



    /// <summary>
    /// UI textures filled in Start from Resources and written into GUI.skin and the slider styles
    /// in OnGUI; being static, they hold whichever set was loaded last.
    /// </summary>
    public static Texture2D ui_norm;
    public static Texture2D ui_norm0;
    public static Texture2D ui_hover;
    public static Texture2D ui_h;
    public static Texture2D ui_s;
    public static Texture2D ui_l;
    public static Texture2D ui_cross;
    public static Texture2D ui_sliderthumb;
    public static Texture2D ui_sliderthumb_h;



    public GameObject[] bkimgs;
    public Texture2D bsdefaultimg;
    public Texture2D[] bsimgs;
    public GUIStyle buttonstyle;
    public GameObject dirlight;
    public GameObject container;
    public GameObject plane;
  
    public GameObject Mat0,Mat1;
    public GameObject ShadowPrj;
    public GameObject Canvas;
    public GameObject Anims;

    // UI

    public static int UISIZE_SP = 20;
    /// <summary>
    /// These starting values are overwritten in Start, for example UISIZE_SP becomes 32 and
    /// UISIZE_LT becomes 40.
    /// </summary>
    public static int UISIZE_LT = 32;

    public static int UISIZE_SM = 50;
    public static int UISIZE_MD = 64;
    public static int UISIZE_BG = 80;


    public static int UISIZE_SLDW = 250;

    public static int UISIZE_FONT1 = 16;
    public static int UISIZE_FONT2 = 32;



    /// <summary>
    /// World-space plant spots from the last updateplanttargets call; null until then, and while
    /// null or empty, updateposition leaves new plants at the origin.
    /// </summary>
    Vector3[] targets;

    /// <summary>
    /// buttonstate0 is the base for panel numbers: ambient is base+1 (2), light base+3 (4), texture
    /// base+5 (6), and a buttonstate of 0 means no panel is open. curediting picks the branch of
    /// UpdateState: 1 light height, 2 ambient colour, 3 plane colour, 4 light direction, 0 nothing.
    /// </summary>
    int buttonstate0 = 1, curediting;
    public static int buttonstate;


    /// <summary>
    /// Edit slots indexed by Common.nEditIndex; while ambient is edited, slots 0 to 2 hold the hue,
    /// saturation and value of the background, and for the light, slots 0 and 1 carry a single
    /// rotation step.
    /// </summary>
    float[] parms = {
        1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1
    };

    /// <summary>
    /// Value from the latest on_changing call; on_changed writes it into the edited slot.
    /// </summary>
    float lstchangingval;

    public GameObject Setting;
    



    void Start()
    {

        // Example: a height of 1080 gives log2 ≈ 10.08, so scalepower 0 and uiscale 1; a height
        // of 2160 gives scalepower 1 and uiscale 2.
        float scalepower=Mathf.Floor(Mathf.Log(Screen.height,2)-10);
        float uiscale = Mathf.Pow(2, scalepower);
        Debug.Log("power2 "+uiscale);

        if (uiscale < 1)
            uiscale = 1;
        else if (uiscale >4)
            uiscale = 4;


        // uiscale is always 1 from here, so the sizes below take their base values (UISIZE_SP 32,
        // UISIZE_MD 64, UISIZE_SLDW 250) and the else branch below loads the textures.
        uiscale = 1;

        UISIZE_SP =(int)(32 * uiscale);
        UISIZE_LT = (int)(40 * uiscale);
        UISIZE_SM = (int)(50*uiscale);
        UISIZE_MD = (int)(64*uiscale); 
        UISIZE_BG = (int)(80 * uiscale);
        UISIZE_SLDW = (int)(250*uiscale);
        UISIZE_FONT1 = (int)(16 * uiscale);
        UISIZE_FONT2 = (int)(32 * uiscale);




        Debug.Log( UISIZE_LT+","+UISIZE_SM+","+UISIZE_MD+","+ UISIZE_BG );

        // The 2048 variants are loaded only when uiscale is at least 2.
        if (uiscale >= 2)
        {
            ui_norm0 = Resources.Load("norm0_2048") as Texture2D;
            ui_norm = Resources.Load("norm_2048") as Texture2D;
            ui_hover = Resources.Load("hover_2048") as Texture2D;
            ui_h = Resources.Load("h_2048") as Texture2D;
            // The "s", "l", "cross" and slider thumb textures have one version each and are loaded
            // the same way in both branches.
            ui_s = Resources.Load("s") as Texture2D;
            ui_l = Resources.Load("l") as Texture2D;
            ui_cross = Resources.Load("cross") as Texture2D;
            ui_sliderthumb = Resources.Load("sliderthumb") as Texture2D;
            ui_sliderthumb_h = Resources.Load("sliderthumb_h") as Texture2D;
        }
        else
        {
            ui_norm0 = Resources.Load("norm0") as Texture2D;
            ui_norm = Resources.Load("norm") as Texture2D;
            ui_hover = Resources.Load("hover") as Texture2D;
            ui_h = Resources.Load("h") as Texture2D;
            ui_s = Resources.Load("s") as Texture2D;
            ui_l = Resources.Load("l") as Texture2D;
            ui_cross = Resources.Load("cross") as Texture2D;
            ui_sliderthumb = Resources.Load("sliderthumb") as Texture2D;
            ui_sliderthumb_h = Resources.Load("sliderthumb_h") as Texture2D;
        }




        Canvas.SetActive(true);

    }


    /// <summary>
    /// Clones a plant template and seats it with updateposition while it has no parent yet;
    /// SetParent keeps the world position, so the chosen spot survives the attach. The clone
    /// records its index and template on its Plant component and becomes Common.pickedObj.
    /// </summary>
    public void CreateInstance(GameObject template,int index)
    {

        GameObject go = GameObject.Instantiate(template);
        updateposition(go);
        go.SetActive(true);
        go.transform.SetParent(this.gameObject.transform);
        go.name=template.name;
        go.GetComponent<Plant>().plantindex=index;
        go.GetComponent<Plant>().templateobj=template;
        Common.pickedObj = go;

    }
    /// <summary>
    /// Replaces the pot: the first child tagged "container" is removed, the clone is attached with
    /// its Plant.plantindex set, then the shadow command buffer is rebuilt. Plants already present
    /// are not moved here.
    /// </summary>
    public void CreateContainerInstance(GameObject template,int index)
    {

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.CompareTag("container"))
            {
                // Destroy takes effect at the end of the frame, so detaching first keeps hasPot,
                // findPot and the child loops from finding the old pot in the meantime.
                child.transform.parent = null;
                Destroy(child);
                break;
            }
        }

        GameObject go = GameObject.Instantiate(template);
        
        go.SetActive(true);
        go.transform.SetParent(this.gameObject.transform);
        go.name = template.name;
        go.GetComponent<Plant>().plantindex = index;

        updateCommandBuffer();
     }

  

    /// <summary>
    /// Receives world-space targets, as MeshCreator sends them, and replaces the previous list.
    /// </summary>
    void updateplanttargets(Vector3[] _targets) {

       

        targets = _targets; 

        // The plants already here are re-seated on the new spots.
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.CompareTag("plant"))
                refreshposition(child);
        }
    }

    /// <summary>
    /// Places a new plant at the origin, then, when targets exist and the scene is MainScene, on a
    /// random target whose index is kept in Plant.targetindex so refreshposition can reuse it; with
    /// 5 targets r is 0 to 4.
    /// </summary>
    void updateposition(GameObject go)
    {
        go.transform.position=Vector3.zero;

        if (targets != null && targets.Length > 0 && Common.sceneName=="MainScene")
        {

            int r=UnityEngine.Random.Range(0,targets.Length);
            go.transform.position = targets[r];
            go.GetComponent<Plant>().targetindex = r;
        }
    }

    /// <summary>
    /// Re-seats a plant after the targets change. A targetindex of -1 draws a random target, and
    /// the modulo wraps an index from a longer list: index 7 with 5 targets becomes 2.
    /// </summary>
    void refreshposition(GameObject go)
    {
        if (targets != null && targets.Length > 0 && Common.sceneName=="MainScene")
        {
            int index=go.GetComponent<Plant>().targetindex;
            if (index == -1)
                index = UnityEngine.Random.Range(0, targets.Length);
            index = index % targets.Length;

            Vector3 position = targets[index];
          


            // The ray starts 5.8 above the plant's current position, points straight down and is
            // tested, up to 8 units, against the pot's mesh collider only.
            Ray ray = new Ray(go.transform.position + Vector3.up * 5.8f, Vector3.down);

            RaycastHit hitInfo;
            GameObject pot=findPot();
            bool bhit = pot.GetComponent<MeshCollider>().Raycast(ray, out hitInfo, 8.0f);
            // Lowering the pot centre to the hit height makes hitInfo.point - potcenter
            // horizontal, so the dot product tells whether the surface normal points away from the
            // pot axis.
            Vector3 potcenter = pot.transform.position;
			potcenter.y = hitInfo.point.y;
            float dt = Vector3.Dot(hitInfo.normal, hitInfo.point - potcenter);

            // When the ray meets a face whose normal does not point away from the axis, the plant
            // keeps its x and z and takes only the target's height; otherwise it moves onto the
            // target itself.
            if (bhit && dt <= 0.001f)
            {
                go.transform.position = new Vector3(go.transform.position.x, position.y, go.transform.position.z);
            }
            else
            {
            go.transform.position=position;
            }
            go.GetComponent<Plant>().targetindex=index;
          
        }
    }
    /// <summary>
    /// Highlights one plant: every plant child first gets Mat1's material, then go gets Mat0's.
    /// </summary>
    void onselectplant(GameObject go)
    {
        onunselectplant();
        Renderer cr = go.GetComponent<Renderer>();
        cr.material = Mat0.GetComponent<Renderer>().material;
    }

    void onunselectplant()
        {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if(child.CompareTag("plant"))
            {
                Renderer cr = child.GetComponent<Renderer>();
                cr.material = Mat1.GetComponent<Renderer>().material;
            }
        }
        
    }
    /// <summary>
    /// Gives g Mat0's material, and only when it is tagged "plant".
    /// </summary>
    void transplant(GameObject g)
    {
        if (g.CompareTag("plant"))
        {
            Renderer cr = g.GetComponent<Renderer>();
            cr.material = Mat0.GetComponent<Renderer>().material;
        }
        
    }
    /// <summary>
    /// Acts only while ShadowPrj is active; switching the shadow on also rebuilds its command
    /// buffer.
    /// </summary>
    public void showShadow(bool vis)
    {
        if (ShadowPrj.activeSelf)
        {
            ShadowPrj.SendMessage("OnVisibilityChanged", vis);
            if(vis)
            {
                updateCommandBuffer();
            }
           
        }
    }
    public void updateCommandBuffer()
    {
        if (ShadowPrj.activeSelf)
        {

            ShadowPrj.SendMessage("UpdateCommandBuffer");
        }
    }

    /// <summary>
    /// True as soon as any child is tagged "container"; the plants button needs this to act.
    /// </summary>
    bool hasPot()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.CompareTag("container"))
            {
             
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the first child tagged "container", or null when there is none.
    /// </summary>
    GameObject findPot()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.CompareTag("container"))
            {

                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// Sends playgrow with 0.1 to each child tagged "plant".
    /// </summary>
    void playgrow()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.CompareTag("plant"))
            {
                child.SendMessage("playgrow",0.1f);
            }

        }
    }

    /// <summary>
    /// Switches Common.sceneName to "CollectonScene" and hides the shadow and Anims.
    /// </summary>
    void showlib()
    {
        Common.sceneName= "CollectonScene";
        showShadow(false);
        Anims.SetActive(false);
    }
    void updateplane( ) {
        
    }

    /// <summary>
    /// Hides every background object, then shows the one at bkimgindex; -1 or an index out of range
    /// leaves none visible. A bsimgindex of -1 puts bsdefaultimg on the plane and its first child;
    /// other values pick bsimgs by modulo, so with 3 images index 4 gives 1. Both indices are then
    /// stored in Common.
    /// </summary>
    public void setbktexture(int bkimgindex, int bsimgindex,GameObject thisplane) {

        for (int i = 0; i < bkimgs.Length; i++) {
            bkimgs[i].SetActive(false);
        }

        if (bkimgindex>= 0 && bkimgindex < bkimgs.Length)
        {
            bkimgs[bkimgindex % bkimgs.Length].SetActive(true);
        }
 
        if (bsimgindex == -1)
        {
            Renderer cr = thisplane.GetComponent<Renderer>();
            cr.material.SetTexture("_MainTex",  bsdefaultimg);

            Renderer cr0 = thisplane.transform.GetChild(0).gameObject.GetComponent<Renderer>();
            cr0.material.SetTexture("_MainTex",  bsdefaultimg);
        }
        else
        {
            Renderer cr = thisplane.GetComponent<Renderer>();
            cr.material.SetTexture("_MainTex",  bsimgs[bsimgindex % bsimgs.Length]);

            Renderer cr0 = thisplane.transform.GetChild(0).gameObject.GetComponent<Renderer>();
            cr0.material.SetTexture("_MainTex",  bsimgs[bsimgindex % bsimgs.Length]);
        }

        Common.bkimgindex = bkimgindex;
        Common.bsimgindex = bsimgindex;

    }
    /// <summary>
    /// Same as the three-argument form, applied to the plane field.
    /// </summary>
    public void setbktexture(int bkimgindex, int bsimgindex)
    {
        setbktexture(bkimgindex,  bsimgindex,  plane);
    }
    void OnGUI() {


       

        // This runs before the hidden-UI return below, so the Setting object follows
        // Common.sceneName even while the UI is hidden.
        if (Setting.activeSelf == false && Common.sceneName == "Setting") {
            Setting.SetActive(true);
        } else if (Setting.activeSelf && Common.sceneName == "MainScene")
        {
            Setting.SetActive(false);
        }

		// Escape is checked only on a key event in MainScene; the new scene name takes effect on
		// the next OnGUI, which activates Setting.
		if(Event.current.isKey==true && Common.sceneName == "MainScene" )
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            Common.sceneName = "Setting";
            return;
        }

        // Nothing further is drawn while either flag is false; the open-panel check at the end of
        // the main branch sets bShowUI to false.
        if (Common.bShowUI==false || Common.bSettingShowUI==false) {
            return;
        }

        if (freemod.grabscreen == 0 && Common.sceneName == "MainScene")
        {
            


            if (!container.activeSelf)
            {
                container.SetActive(true);
            }

            // Anims is shown only while this object has more than one child.
            if (Anims.activeSelf == false && this.transform.childCount > 1)
            {
                Anims.SetActive(true);
              
            }
            else if (Anims.activeSelf && this.transform.childCount <= 1)
            {
                Anims.SetActive(false);
            }

            GUI.skin.button.fontSize = UISIZE_FONT1;
            GUI.skin.button.normal.background = MainScene.ui_norm;
            GUI.skin.button.hover.background = MainScene.ui_hover;
            GUI.skin.button.active.background = MainScene.ui_hover;
            GUI.skin.button.fontStyle = FontStyle.Bold;

            // Button text and background follow the background brightness: a value under 0.6 gives
            // white text on ui_norm0, otherwise dark grey text on ui_norm.
            float h,s,v;
            Color.RGBToHSV(Camera.main.backgroundColor,out h,out s, out v);
            if(v<0.6)
            {
                GUI.skin.button.normal.textColor = Color.white;
                GUI.skin.button.normal.background = MainScene.ui_norm0;
            }
            else
            {
                GUI.skin.button.normal.textColor = new Color(0.25f,0.25f,0.25f);
                GUI.skin.button.normal.background =MainScene.ui_norm;
            }


            GUI.skin.horizontalSliderThumb.normal.background = MainScene.ui_sliderthumb;
            GUI.skin.horizontalSliderThumb.hover.background = MainScene.ui_sliderthumb_h;
            GUI.skin.horizontalSliderThumb.active.background = MainScene.ui_sliderthumb_h;

            GUI.skin.horizontalSliderThumb.fixedHeight = 16;
            GUI.skin.horizontalSliderThumb.fixedWidth = 16;
            GUI.skin.horizontalSlider.normal.background = MainScene.ui_sliderthumb;




            

            // Centres the pot and plants buttons side by side: at width 1280 with UISIZE_MD 64, x
            // is 608 - 96 = 512 for pot and 608 for plants.
            int x = Screen.width / 2 - UISIZE_MD / 2;
            int x0 = UISIZE_MD +UISIZE_MD / 2;
            x -= x0;

            if (Common.issample == false) {
                if (GUI.Button(new Rect(x, Screen.height - UISIZE_MD, UISIZE_MD, UISIZE_MD), Common.LM("pot")))
                {
                    // State is saved through the stream component before this object is hidden and
                    // the pot preview scene is chosen.
                    gameObject.GetComponent<stream>().save();
                    this.gameObject.SetActive(false);
                    Common.sceneName = "PreviewSceneContainer";
                    showShadow(false);
                    Anims.SetActive(false);
				

                }
            } 

            x = x + x0;
            // GUI.Button is evaluated before hasPot, so the button is drawn even without a pot and
            // a click then does nothing.
            if (GUI.Button(new Rect(x, Screen.height - UISIZE_MD, UISIZE_MD, UISIZE_MD), Common.LM("plants")) && hasPot())
            {
                gameObject.GetComponent<stream>().save();
                this.gameObject.SetActive(false);
                Common.sceneName = "PreviewScene";
                showShadow(false);
                Anims.SetActive(false);
				

            }
            // The side buttons below use white text on ui_norm0 whatever the background
            // brightness.
            GUI.skin.button.normal.textColor = Color.white;
            GUI.skin.button.normal.background = ui_norm0;

            // yy stacks the side buttons downward and each open panel adds its height. With
            // UISIZE_LT 40 and UISIZE_BG 80 and panels closed, ambient sits at 40, light at 120
            // and texture at 200; an open ambient panel adds 64 + 114, moving light to 298.
            int yy = 0;
            if (Common.pickedObj)
            {
                #region ambient

                yy += UISIZE_LT; 



                if (GUI.Button(new Rect(UISIZE_SP, yy, UISIZE_MD, UISIZE_MD), Common.LM("ambient")))
                {
                    buttonstate = buttonstate0 + 1;
                }
                
                    // While the ambient panel is open, curediting is set to 2 on every frame.
                    if (buttonstate == buttonstate0 + 1)
                    {
                        curediting = 2;

                        int yy0 = UISIZE_MD;
                        int xx0 = UISIZE_SM;
                        GUIStyle sliderstyle = new GUIStyle();
                        sliderstyle.normal.background = ui_h;
                        sliderstyle.hover.background = ui_h;
                        sliderstyle.active.background = ui_h;
                        GUIStyle thumbstyle = new GUIStyle();
                        thumbstyle.normal.background = ui_cross;
                        thumbstyle.hover.background = ui_cross;
                        thumbstyle.active.background = ui_cross;

                        // Slots 0 to 2 are reloaded from the background colour each frame, so the
                        // hue slider starts from the colour the lum and sat edits produced.
                        Color.RGBToHSV(Camera.main.backgroundColor, out parms[0], out parms[1], out parms[2]);


                        parms[0] = GUI.HorizontalSlider(new Rect(xx0, yy + UISIZE_MD / 2 - UISIZE_SP / 2 + yy0, UISIZE_SLDW, UISIZE_LT), parms[0], 0, 1,sliderstyle,thumbstyle);
                        yy0 = yy0 + UISIZE_SM;
                        // A changed slider runs UpdateState, which with curediting 2 applies the
                        // new hue to the background and the plane.
                        if (GUI.changed)
                        {
                            UpdateState();
                        }
                        int xdt = UISIZE_MD;
                        int xpos = xx0;
                        // RepeatButton returns true on each frame it is held, so Common.setEdit
                        // runs repeatedly; lum passes 2, the slot holding the value, and sat
                        // passes 1, the saturation slot.
                        if (GUI.RepeatButton(new Rect(xpos, yy + UISIZE_MD / 2 - UISIZE_SP / 2 + yy0, UISIZE_SM, UISIZE_MD), Common.LM("lum")))
                        {

                            Common.setEdit(2, 1, 0, 4, 1);

                        }


                        xpos = xpos + xdt;
                        if (GUI.RepeatButton(new Rect(xpos, yy + UISIZE_MD / 2 - UISIZE_SP / 2 + yy0, UISIZE_SM, UISIZE_MD), Common.LM("sat")))
                        {

                            Common.setEdit(1, 1, 0, 4, 1);

                        }


                        yy += UISIZE_MD;

                        yy =yy+yy0;

                    }


               


                #endregion

            }


            if (Common.pickedObj)
            {
                #region dirlight

                yy += UISIZE_BG; 
                if (GUI.Button(new Rect(UISIZE_SP, yy, UISIZE_MD, UISIZE_MD), Common.LM("light")))
                {
                    buttonstate = buttonstate0 + 3;
                }


                if (buttonstate == buttonstate0 + 3)
                {
                    int yy0 = UISIZE_SM;

                    int xdt = UISIZE_MD; 
                    int xpos = UISIZE_SM;

                    // Direction passes slot 0 with curediting 4 and height passes slot 1 with
                    // curediting 1, matching the slots UpdateState reads for those cases.
                    if (GUI.RepeatButton(new Rect(xpos, yy + yy0 + UISIZE_MD / 2, UISIZE_SM, UISIZE_MD), Common.LM("dir")))
                    {

                        Common.setEdit(0, 1, -Mathf.PI, Mathf.PI, 1);
                        curediting = 4;
                    }
                    xpos = xpos + xdt;
                    if (GUI.RepeatButton(new Rect(xpos, yy + yy0 + UISIZE_MD / 2, UISIZE_SM, UISIZE_MD), Common.LM("hgt")))
                    {

                        Common.setEdit(1, 1, 0, Mathf.PI / 2, 1);
                        curediting = 1;
                    }


                    yy += UISIZE_MD;


                }

                #endregion
            }

            #region tex


            if (Common.pickedObj)
            {

                yy += UISIZE_BG; 
                if (GUI.Button(new Rect(UISIZE_SP, yy, UISIZE_MD, UISIZE_MD), Common.LM("texture")))
                {
                    buttonstate = buttonstate0 + 5;
                }


                if (buttonstate == buttonstate0 + 5)
                {
                    int yy0 = UISIZE_SM;

                    int xdt = UISIZE_MD; 
                    int xpos = UISIZE_SM;

                    // The background index steps down to at most -1, which hides all background
                    // objects, and ">" stops at bkimgs.Length - 1.
                    if (GUI.Button(new Rect(xpos, yy + yy0 + UISIZE_MD / 2, UISIZE_SM, UISIZE_MD), Common.LM("<")))
                    {
                        Common.bkimgindex = Mathf.Max(-1, Common.bkimgindex - 1);
                     
                        setbktexture(Common.bkimgindex,Common.bsimgindex,plane);
                    
                    }
                    xpos = xpos + xdt;
                    if (GUI.Button(new Rect(xpos, yy + yy0 + UISIZE_MD / 2, UISIZE_SM, UISIZE_MD), Common.LM(">")))
                    {

                        Common.bkimgindex = Mathf.Min(bkimgs.Length-1, Common.bkimgindex + 1);


                        setbktexture(Common.bkimgindex, Common.bsimgindex, plane);
                    } 

                    yy += UISIZE_MD;


                    xpos=UISIZE_SM;
                    // The second row steps bsimgindex the same way; -1 selects bsdefaultimg.
                    if (GUI.Button(new Rect(xpos, yy + yy0 + UISIZE_MD / 2, UISIZE_SM, UISIZE_MD), Common.LM("<")))
                    {
                        Common.bsimgindex = Mathf.Max(-1, Common.bsimgindex - 1);

                        setbktexture(Common.bkimgindex, Common.bsimgindex, plane);
                    }
                    xpos = xpos + xdt;
                    if (GUI.Button(new Rect(xpos, yy + yy0 + UISIZE_MD / 2, UISIZE_SM, UISIZE_MD), Common.LM(">")))
                    {

                        Common.bsimgindex = Mathf.Min(bsimgs.Length - 1, Common.bsimgindex + 1);


                        setbktexture(Common.bkimgindex, Common.bsimgindex, plane);
                    }

                    yy += UISIZE_MD;


                }

            }

            #endregion



            // Delete appears only for a picked plant and is drawn at a fixed height above the
            // bottom buttons.
            if (Common.pickedObj && Common.pickedObj.CompareTag("plant"))
            {
				float h0,s0,v0;
				Color.RGBToHSV(Camera.main.backgroundColor,out h0,out s0, out v0);
				if(v0<0.6)
				{
					GUI.skin.button.normal.textColor = Color.white;
					GUI.skin.button.normal.background = MainScene.ui_norm0;
				}
				else
				{
					GUI.skin.button.normal.textColor = new Color(0.25f,0.25f,0.25f);
					GUI.skin.button.normal.background =MainScene.ui_norm;
				}
                // Example at height 720 with UISIZE_MD 64 and UISIZE_BG 80: 720 - 64 - 240 = 416.
                yy = Screen.height - UISIZE_MD - UISIZE_BG * 3;
                if (GUI.Button(new Rect(UISIZE_SP, yy, UISIZE_MD, UISIZE_MD), Common.LM("delete")))
                {
                    // Detached before Destroy for the same end-of-frame reason as the pot, so the
                    // child loops no longer see it.
                    Common.pickedObj.transform.parent = null;
                    GameObject.Destroy(Common.pickedObj);


                    Common.pickedObj = null;
                    // The remaining plants are reset to Mat1's material and the shadow buffer is
                    // rebuilt without the deleted plant.
                    this.SendMessage("onunselectplant");
                    updateCommandBuffer();

                }
            }




            // Hides the whole UI once a panel is open and an edit slot has been chosen.
            if (buttonstate!=0 && Common.nEditIndex!=-1) {
                Common.bShowUI = false;
            }

        }





    }


    /// <summary>
    /// Applies parms according to curediting; for direction the light turns about world up by
    /// parms[0] * 10 degrees, so a step of 0.5 turns it 5 degrees.
    /// </summary>
    void UpdateState()
    {

        if (curediting == 4)
        {
            dirlight.transform.Rotate(Vector3.up, (parms[0]) * 10, Space.World);
        }
        else if (curediting == 1)
        {
            // For height, the light turns about its own right axis; if its forward y ends above
            // -0.4 the saved rotation is restored, so it keeps pointing downward at least that
            // steeply.
            Quaternion final = dirlight.transform.rotation;
            dirlight.transform.Rotate(Vector3.right, (parms[1]) * 10, Space.Self);
            if (dirlight.transform.forward.y>-0.4f)
            {
                dirlight.transform.rotation = final;
            }

        }
        else if (curediting == 2)
        {
            // The background takes the HSV slots directly, while the plane and its first child get
            // 80% of the value: value 1 gives 0.8.
            Camera.main.backgroundColor = Color.HSVToRGB(parms[0], parms[1], parms[2]);
            Renderer cr = plane.GetComponent<Renderer>();
            cr.material.SetColor("_Color", Color.HSVToRGB(parms[0], parms[1], parms[2] * 0.8f));

            Renderer cr0 = plane.transform.GetChild(0).gameObject.GetComponent<Renderer>();
            cr0.material.SetColor("_Color", Color.HSVToRGB(parms[0], parms[1], parms[2] * 0.8f));

        }
        else if (curediting == 3)
        {
            // Sets the plane colours at full value without touching the camera background.
            Renderer cr = plane.GetComponent<Renderer>();
            cr.material.SetColor("_Color", Color.HSVToRGB(parms[0], parms[1], parms[2]));

            Renderer cr0 = plane.transform.GetChild(0).gameObject.GetComponent<Renderer>();
            cr0.material.SetColor("_Color", Color.HSVToRGB(parms[0], parms[1], parms[2]));

        }

    }

    /// <summary>
    /// Ignores a zero delta and any slot outside 0 to parms.Length - 1.
    /// </summary>
    void on_changing(float delta)
    {

        int idx = Common.nEditIndex;
        if (delta == 0 || idx < 0 || idx > parms.Length - 1)
        {
            return;
        }

        // For the light, delta is a step. The slot holds it only for UpdateState, then returns to
        // 0, so the rotation accumulates in the transform and not in parms.
        if (curediting == 1 || curediting == 4)
        {
            lstchangingval = delta;
            parms[idx] = lstchangingval;
            UpdateState();
            parms[idx] = 0;
        }
        else
        {
            // For colours, delta is an offset from the value at the start of the edit. The clamped
            // result is previewed, then the slot is restored, so each call measures from the same
            // starting value.
            float valorg = parms[idx];

            // Example: valorg 0.9, delta 0.3 and fEditMax 1 give 1.0 for the preview, and the slot
            // goes back to 0.9 afterwards.
            lstchangingval = Mathf.Clamp(valorg + delta, Common.fEditMin, Common.fEditMax);
            parms[idx] = lstchangingval;
            UpdateState();
            parms[idx] = valorg;
        }
    }

    /// <summary>
    /// Copies lstchangingval into the edited slot; delta is not read.
    /// </summary>
    void on_changed(float delta) 
    {
        int idx = Common.nEditIndex;
        if ( idx < 0 || idx > parms.Length - 1)
        {
            return;
        }

        parms[idx] = lstchangingval;
        
    }

    /// <summary>
    /// Closes the open panel, stops UpdateState edits and clears Common.EditTarget.
    /// </summary>
    void on_editfinished()
    {
        buttonstate = 0;
        curediting = 0;
        Common.EditTarget = 0;
    }
}
