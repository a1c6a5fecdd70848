/*
 * Wraps one smelting slot in the UI, looking up its child nodes and components by fixed paths once
 * in the constructor and storing them in public fields for other code to use. It also hides the
 * animation node and prepares two particle transforms.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Goods
{
    public class SmeltItem
    {
        public Transform transform;
        public SkeletonAnimation spineHarmer;
        public Transform transSmeltGray;
        public Transform nodeSpineAnim;
        public Transform nodeCommon;
        public Transform nodeUpgrade;
        public Text labelCommon;
        public Text labelUpgrade;
        public Button btnSmelt;
        public List<Transform> nodeParticles = new List<Transform>();

        /// <summary>
        /// Every path must exist under transform, because Transform.Find returns null and the
        /// chained GetComponent call then throws.
        /// </summary>
        public SmeltItem(Transform transform)
        {
            this.transform = transform;
            this.labelCommon = transform.Find("ItemCommon/Label").GetComponent<Text>();
            this.labelUpgrade = transform.Find("ItemUpgrade/Label").GetComponent<Text>();
            this.btnSmelt = transform.Find("BtnSmelt").GetComponent<Button>();
            this.spineHarmer = transform.Find("NodeAnim/SpineHarmer").GetComponent<SkeletonAnimation>();
            this.transSmeltGray = transform.Find("BtnSmeltGray");
            this.nodeCommon = transform.Find("ItemCommon");
            this.nodeUpgrade = transform.Find("ItemUpgrade");
            this.nodeSpineAnim = transform.Find("NodeAnim");
            this.nodeSpineAnim.gameObject.SetActive(false);

            var nodeP = transform.Find("Particle");
            nodeParticles.Add(nodeP);
            // The copy is given the original's parent, so nodeParticles ends with the Particle
            // node at index 0 and its copy at index 1.
            var nodeP2 = UnityEngine.Object.Instantiate(nodeP);
            nodeP2.SetParent(nodeP.parent);
            nodeParticles.Add(nodeP2);
        }
        
    }
}
