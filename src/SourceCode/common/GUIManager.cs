/*
 * Lazily created singleton that loads GUI screen prefabs from Resources under one persistent UI
 * root and caches them by name. Show either reactivates a cached screen or instantiates its prefab
 * as a child of the root. Hide and HideAll either deactivate screens or destroy them and drop them
 * from the cache. Show returns null while no root exists, and BringToFront raises a panel above
 * all cached ones by depth.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GUIManager : ScriptableObject {
    public enum GUINames{
        MainMenuGUI,
        InputBoxGUI,
        IngameHUDGUI,
        LoadingGUI,
        ScoreBoardGUI,
        IngameMenuGUI,
        ChooseSideGUI,
        WarningEnemyGUI,
        ScienceFactGUI,
        IngameHumanHUDGUI,
        TutorialGUI,
        RuleToPlayGUI,
        ItemHelpGUI,
        WaitingSharingGUI
    }
    
    private UIRoot m_uiroot;
    public UIRoot GUIRoot{
        get{ return this.m_uiroot; }
        set{ this.m_uiroot = value; }
    }
   
    private static GUIManager s_instance = null;
    /// <summary>
    /// First access creates the instance with CreateInstance, which runs OnEnable and so builds the
    /// UI root.
    /// </summary>
    public static GUIManager SharedInstance{
        get{
            if(GUIManager.s_instance == null){
                GUIManager.s_instance = ScriptableObject.CreateInstance<GUIManager>();
            }
            return GUIManager.s_instance;
        }
    }

    /// <summary>
    /// Maps each GUINames value's string to its prefab path under Resources. Show returns null for
    /// any name missing here.
    /// </summary>
    private Dictionary<string,string> m_dict = new Dictionary<string,string>();
    private List<GUINode> m_listguinode;

    private GUIManager(){
        m_dict.Add(GUINames.MainMenuGUI.ToString(),"GUI/MainMenu");
        m_dict.Add(GUINames.InputBoxGUI.ToString(),"GUI/InputBox");
        m_dict.Add(GUINames.IngameHUDGUI.ToString(),"GUI/InGameHUD");
        m_dict.Add(GUINames.LoadingGUI.ToString(),"GUI/Loading");
        m_dict.Add(GUINames.ScoreBoardGUI.ToString(),"GUI/Scoreboard");
        m_dict.Add(GUINames.IngameMenuGUI.ToString(),"GUI/IngameMenu");
        m_dict.Add(GUINames.ChooseSideGUI.ToString(),"GUI/ChooseSide");
        m_dict.Add(GUINames.WarningEnemyGUI.ToString(),"GUI/EnemyWarning");
        m_dict.Add(GUINames.ScienceFactGUI.ToString(),"GUI/ScienceFact");
        m_dict.Add(GUINames.IngameHumanHUDGUI.ToString(),"GUI/IngameHumanHUD");
        m_dict.Add(GUINames.TutorialGUI.ToString(),"GUI/Tutorial");
        m_dict.Add(GUINames.RuleToPlayGUI.ToString(),"GUI/RuleToPlay");
        m_dict.Add(GUINames.ItemHelpGUI.ToString(),"GUI/ItemHelp");
        m_dict.Add(GUINames.WaitingSharingGUI.ToString(),"GUI/WaitingSharing");
		
        m_listguinode = new List<GUINode>();
    }
    void OnEnable(){
        if(this.m_uiroot == null){
            // The root is kept across scene loads, so cached screens under it survive scene
            // changes too.
            GameObject uiroot = Instantiate(Resources.Load("GUI/UI Root")) as GameObject;
            uiroot.name = "UI_Root";
            this.m_uiroot = uiroot.GetComponent<UIRoot>();
            DontDestroyOnLoad(uiroot);
        }
    }

    public GUINode Show(GUINames guiName ){
        if(this.m_uiroot == null){
            return null;
        }
                
        string strGUI = guiName.ToString();
        if(m_dict.ContainsKey(strGUI)){
            GUINode node = GetCached(strGUI);
            if(node == null){
                GameObject go = NGUITools.AddChild(this.m_uiroot.gameObject,GetGUI(guiName) as GameObject);
                // The component is looked up by type name, so each prefab must carry a GUINode
                // subclass named exactly like its enum value.
                node = go.GetComponent(guiName.ToString()) as GUINode;
				// Setting IDNode is what lets GetCached find this screen again on the next Show or
				// Hide.
				node.IDNode = strGUI;
                m_listguinode.Add(node);
            }
            node.gameObject.SetActive(true);
            return node;
        }
        return null;
    }

    /// <summary>
    /// Hiding a screen that was never shown, or was already destroyed, does nothing.
    /// </summary>
    public void Hide(GUINames guiName,bool requiredDetroy = false){
        GUINode guiNode = GetCached(guiName.ToString());
        if(guiNode != null){
            ExecuteHide(guiNode,requiredDetroy);
        }
        
    }

    private void ExecuteHide(GUINode node,bool requiredDestroy){
        if(requiredDestroy){
            // The node is removed from the list before it is destroyed, so GetCached cannot return
            // a destroyed node.
            m_listguinode.Remove(node);
            NGUITools.Destroy(node.gameObject);
        }else{
            node.gameObject.SetActive(false);
        }
    }

    public void HideAll(bool requiredDestroy = false){
        if(!requiredDestroy){
            foreach(GUINode node in m_listguinode){
                ExecuteHide(node,false);
            }
            return;
        }
        // Taking index 0 each time works because every destroying hide removes that node from the
        // list. A foreach here would fail because the list changes during the loop.
        while(m_listguinode.Count > 0){
            ExecuteHide(m_listguinode[0],requiredDestroy);
        }
    }

    private UnityEngine.Object GetGUI(GUINames guiName){
        string strGUI = m_dict[guiName.ToString()];
        return Resources.Load(strGUI);
    }

    public GUINode GetCached(string id){
        return m_listguinode.Find(delegate(GUINode g) {
            return g.IDNode == id;
        });
    }

    public void BringToFront(GUINode guiNode){
        // Starts from the node's own depth and takes the maximum over all cached panels. With
        // depths 2, 5 and 3 the node gets 6.
        int depth = guiNode.Panel.depth;
        foreach(GUINode g in m_listguinode){
            if(g.Panel != null){
                depth = g.Panel.depth > depth ? g.Panel.depth : depth;
            }  
        }
        guiNode.Panel.depth = depth + 1;
    }
}
