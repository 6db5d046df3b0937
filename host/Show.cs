// What "show" prints: the screen as a person would read it.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host {

    public partial class Session {

        /// <summary>
        /// Formats a vector as three components with one decimal each. The invariant culture keeps
        /// the decimal point a dot whatever the machine locale, so (1.24, 0, -3) prints "(1.2, 0.0,
        /// -3.0)".
        /// </summary>
        static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", v.x, v.y, v.z); }
        /// <summary>
        /// Prints at most two decimals and drops trailing zeros, with a dot as the decimal point:
        /// 2.50 gives "2.5", 3 gives "3" and 0.125 gives "0.13".
        /// </summary>
        static string N(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

        static string ItemText(Item item) {
            // A null slot and an item of type 0 both print as a dash, so empty equipment and bag
            // slots stay visible in the lists.
            if (item == null || item.type == 0) return "-";
            Bonus b = item.bonus;
            // An item whose bonus has an empty name prints its bare name, with no bracket of
            // figures.
            if (b.name == string.Empty) return item.name;
            // Each zero figure becomes null and the Where drops it, so only non-zero figures are
            // joined, in this fixed order. The percent figures are fractions scaled by 100: crit
            // 0.05 gives "crit 5%".
            string figures = string.Join(", ", new[] {
                b.dmg != 0 ? "damage " + N(b.dmg) : null, b.health != 0 ? "health " + N(b.health) : null,
                b.stamina != 0 ? "stamina " + N(b.stamina) : null, b.attackSpeedPercent != 0 ? "attack speed " + N(b.attackSpeedPercent * 100) + "%" : null,
                b.critPercent != 0 ? "crit " + N(b.critPercent * 100) + "%" : null, b.pierceCount != 0 ? "pierce " + b.pierceCount : null,
                b.numberOfProjectiles != 0 ? "arrows " + b.numberOfProjectiles : null }.Where(s => s != null));
            // Damage 3 and crit 0.05 on a tier-2 bonus named Fiery give "Sword [Fiery x2: damage
            // 3, crit 5%]". When every figure is zero, the bracket holds only the bonus name, the
            // tier and a colon.
            return item.name + " [" + b.name + " x" + b.tier + ": " + figures + "]";
        }

        static string Lines(Transform panel) {
            // Joins, with " | ", the text of every Text under the panel whose object is named
            // exactly "Text", in the order the lookup returns them. A null text is printed as an
            // empty entry.
            return string.Join(" | ", panel.GetComponentsInChildren<Text>().Where(t => t.name == "Text").Select(t => t.text ?? ""));
        }

        /// <summary>
        /// Climbs to the root of the hierarchy and reports whether that root is named "Prefabs", so
        /// template objects kept there stay out of the text listing.
        /// </summary>
        static bool Prefab(Transform t) {
            while (t.parent != null) t = t.parent;
            return t.name == "Prefabs";
        }

        // Hidden: inactive, under a transparent CanvasGroup, or under a panel that its animation or
        // position keeps off the screen (the inventory, the anvil, the level-up panel).
        static bool Shown(Transform t, Stats stats) {
            // An inactive object fails at once. Otherwise the loop tests the object and then each
            // ancestor, and any one matching ancestor is enough to hide it.
            if (!t.gameObject.activeInHierarchy) return false;
            for (; t != null; t = t.parent) {
                if (t.GetComponent<CanvasGroup>() != null && t.GetComponent<CanvasGroup>().alpha <= 0f) return false;
                if (t.name == "CharacterScreen" && !stats.inventoryOpened) return false;
                if (t.name == "Shop" && !(stats.inventoryOpened && stats.inShop)) return false;
                // The level-up panel counts as on screen only while its animator's "leveled" bool
                // is set.
                if (t.name == "LevelUpBg" && !t.GetComponent<Animator>().GetBool("leveled")) return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the report one line per topic and returns it as one string. Every object it reads
        /// is looked up by name or tag on each call.
        /// </summary>
        public string Show() {
            StringBuilder o = new StringBuilder();
            GameObject player = GameObject.Find("player");
            Stats stats = player.GetComponent<Stats>();
            UIHandler ui = GameObject.Find("UIHandler").GetComponent<UIHandler>();
            InventoryHandler inventory = GameObject.Find("InventoryHandler").GetComponent<InventoryHandler>();
            Transform t = player.transform;
            o.AppendLine("time " + N(Time.time) + " s, time scale " + N(Time.timeScale));
            o.AppendLine("player at " + V(t.position) + " facing " + V(t.forward) + ", health " + N(stats.currentHealth) + "/" + N(stats.currentMaxHealth)
                + ", stamina " + N(stats.currentStamina) + "/" + N(stats.currentMaxStamina) + ", dash cost " + N(stats.currentDashCost)
                + ", level " + stats.charLevel + ", xp " + N(stats.charXP) + "/" + N(stats.requiredXP) + ", points " + stats.unspentLevel
                + ", cash " + stats.cash + ", slain " + stats.enemiesSlain + (stats.isDead ? ", DEAD" : ""));
            // Prints only the x and y parts of the screen shake vector.
            o.AppendLine("camera fov " + N(GameObject.Find("Main Camera").GetComponent<Camera>().fieldOfView) + ", shake " + N(ui.screenShakeVector.x) + " " + N(ui.screenShakeVector.y));
            o.AppendLine("bars: health " + N(ui.healthBar.barAmount) + ", stamina " + N(ui.staminaBar.barAmount) + ", xp " + N(ui.xpBar.barAmount)
                + ", hurt edge " + N(GameObject.Find("HurtEdge").GetComponent<Image>().color.a)
                + (stats.chargingPowerAttack ? ", power " + N(stats.powerChargeTimer / stats.powerChargeTime) : ""));
            Animator mouse = GameObject.Find("Control").GetComponent<Animator>();
            GameObject thanks = GameObject.Find("Canvas").transform.Find("ThankYouText").gameObject;
            // Lists the open overlays in this fixed order and leaves "open: " bare when none is
            // open. Help counts as open once its CanvasGroup alpha passes 0.5, and "grey" means
            // the Grayscale effect on the UI camera is enabled.
            o.AppendLine("open: " + string.Join(", ", new[] {
                stats.inventoryOpened ? "inventory" : null, stats.inShop ? "shop" : null, stats.mapOpened ? "map" : null,
                stats.paused ? "pause menu" : null, GameObject.Find("Tut").GetComponent<CanvasGroup>().alpha > 0.5f ? "help" : null,
                GameObject.Find("LevelUpBg").GetComponent<Animator>().GetBool("leveled") ? "level-up" : null, thanks.activeSelf ? "thank-you" : null,
                GameObject.Find("UICamera").GetComponent<Grayscale>().enabled ? "grey" : null }.Where(s => s != null)));
            // Uses the first WaveSpawner the search returns; inactive ones are excluded by the
            // false argument.
            WaveSpawner waves = Object.FindObjectsOfType<WaveSpawner>(false)[0];
            o.AppendLine("wave " + waves.currentWave + ", bring-it " + (GameObject.Find("bringItButton").GetComponent<Button>().interactable ? "on" : "off"));
            o.AppendLine("cursor " + (Cursor.lastTexture == null ? "-" : Cursor.lastTexture.name) + " (state " + mouse.currentState + ")");
            // Each stats-panel entry prints the name of its Stat followed by its Text child, as in
            // "damage 12". A number outside the enum prints as the bare number.
            o.AppendLine("stats: " + string.Join(", ", ui.statsForm.GetComponentsInChildren<StatsDrag>()
                .Select(s => (Stat)s.stat + " " + s.transform.Find("Text").GetComponent<Text>().text)));
            // Slots are numbered from 0 in panel order, so a position in this line matches an
            // index in inventory.equipPanels.
            o.AppendLine("equip: " + string.Join(", ", inventory.equipPanels.Select((s, i) => i + " " + ItemText(s.itemInSlot))));
            o.AppendLine("bag: " + string.Join(", ", inventory.inventoryPanels.Select((s, i) => i + " " + ItemText(s.itemInSlot))));
            o.AppendLine("anvil: " + ItemText(inventory.laktaPanel.itemInSlot) + ", enchant text: " + Lines(ui.enchantDescription));
            // The tooltip line appears only while the tooltip's CanvasGroup is at all visible.
            if (ui.tooltip.GetComponent<CanvasGroup>().alpha > 0f) o.AppendLine("tooltip: " + Lines(ui.tooltip));
            List<string> shown = new List<string>(), hidden = new List<string>();
            // The search includes inactive texts, which is how the hidden list can hold them.
            foreach (Text text in Object.FindObjectsOfType<Text>(true)) {
                Transform at = text.transform;
                // Skips empty texts and texts inside panels already printed above. It also skips
                // texts in the health-bar layer, whose per-enemy figures appear on the enemy
                // lines, and template copies.
                if (string.IsNullOrEmpty(text.text) || at.IsChildOf(ui.statsForm) || at.IsChildOf(ui.tooltip) || at.IsChildOf(ui.enchantDescription)
                    || at.IsChildOf(GameObject.Find("HealthbarGUILayer").transform) || Prefab(at)) continue;
                // Generic child names are replaced by the parent's name, so a "Text" under
                // bringItButton is listed as "bringItButton: ...".
                string name = at.name == "Text" || at.name == "Label" || at.name == "Value" ? at.parent.name : at.name;
                (Shown(at, stats) ? shown : hidden).Add(name + ": " + text.text);
            }
            o.AppendLine("texts: " + string.Join(" | ", shown));
            o.AppendLine("hidden texts: " + string.Join(" | ", hidden));
            // Names the clip of each active AudioSource that is currently playing.
            o.AppendLine("sounds: " + string.Join(", ", Object.FindObjectsOfType<AudioSource>(false).Where(a => a.isPlaying).Select(a => a.clip.name)));
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("enemy")) {
                MovingEnemy e = enemy.GetComponent<MovingEnemy>();
                // The health bar's "Damage" text supplies the last hit. An enemy with no health
                // bar prints only its name, its position and, if it applies, "dead".
                Text damage = e.healthbar == null ? null : e.healthbar.Find("Damage").GetComponent<Text>();
                o.AppendLine("enemy " + enemy.name + " at " + V(enemy.transform.position)
                    + (damage == null ? "" : ", health " + N(e.healthbar.GetComponent<Scrollbar>().size) + (damage.text != null ? ", last hit " + damage.text : ""))
                    + (enemy.GetComponent<BoxCollider>().enabled ? "" : ", dead"));
            }
            foreach (GameObject coin in GameObject.FindGameObjectsWithTag("money"))
                o.AppendLine("coin " + coin.GetComponent<CoinScript>().value + " at " + V(coin.transform.position));
            foreach (GameObject exclam in GameObject.FindGameObjectsWithTag("exclam")) {
                Transform target = exclam.GetComponent<pointToTarget>().target;
                // Prints the target's name and position, or a dash when the marker has no target.
                o.AppendLine("exclamation over the player pointing at " + (target == null ? "-" : target.name + " " + V(target.position)));
            }
            // TrimEnd removes the newline that AppendLine left after the last line.
            return o.ToString().TrimEnd();
        }
    }
}
