/*
 * Wraps one ore-smelting slot in the UI. The constructor looks up its labels, buttons, images,
 * animation components and result spines by fixed child paths and stores them in public fields for
 * other code to use. It sets the starting look by hiding the animation node and both result
 * spines. It also fills the particle list with the scene node and one copy of it.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Goods
{
    public class SmeltOreItem
    {
        public Transform transform;
        public GameObject objSmeltGray;
        public Transform nodeSpineAnim;
        public SkeletonAnimation spineHarmer;
        public Animation animLight;
        public Transform nodeCommon;
        public Transform nodeUpgrade;
        public Image imageUpgrade;
        public Text labelCommon;
        public Text labelUpgrade;
        public Text labelPercent;
        public Button btnSmelt;
        public Button btnAdd;
        public Button btnDel;
        public List<Transform> nodeParticles = new List<Transform>();
        public SkeletonGraphic spineSuccess;
        public SkeletonGraphic spineFailure;

        public SmeltOreItem(Transform transform)
        {
            this.transform = transform;
            this.labelCommon = transform.Find("ItemCommon/Label").GetComponent<Text>();
            this.labelUpgrade = transform.Find("ItemUpgrade/Label").GetComponent<Text>();
            this.labelPercent = transform.Find("LabelPercent").GetComponent<Text>();
            this.btnSmelt = transform.Find("BtnSmelt").GetComponent<Button>();
            this.btnAdd = transform.Find("BtnAdd").GetComponent<Button>();
            this.btnDel = transform.Find("BtnDel").GetComponent<Button>();
            this.imageUpgrade = transform.Find("ItemUpgrade/Image").GetComponent<Image>();
            // Only the GameObject of the gray button is kept, so callers switch it with SetActive.
            this.objSmeltGray = transform.Find("BtnSmeltGray").gameObject;

            this.nodeCommon = transform.Find("ItemCommon");
            this.nodeUpgrade = transform.Find("ItemUpgrade");

            this.nodeSpineAnim = transform.Find("NodeAnim");
            this.nodeSpineAnim.gameObject.SetActive(false);
            
            // NodeAnim is already inactive here, but Transform.Find still reaches inactive
            // children, so these lookups succeed.
            this.spineHarmer = transform.Find("NodeAnim/SpineHarmer").GetComponent<SkeletonAnimation>();
            this.animLight = transform.Find("NodeAnim").GetComponent<Animation>();
            var nodeP = transform.Find("Particle");
            nodeParticles.Add(nodeP);
            // Index 0 is the original Particle node and index 1 is this copy under the same
            // parent.
            var nodeP2 = UnityEngine.Object.Instantiate(nodeP);
            nodeP2.SetParent(nodeP.parent);
            nodeParticles.Add(nodeP2);
            this.spineSuccess = transform.Find("NodeSuccess").GetComponent<SkeletonGraphic>();
            this.spineFailure = transform.Find("NodeFail").GetComponent<SkeletonGraphic>();
            // Both result spines start hidden, so neither the success nor the failure spine shows
            // until other code turns it on.
            spineSuccess.gameObject.SetActive(false);
            spineFailure.gameObject.SetActive(false);
        }
    }
}
