/*
 * Drives the abilities menu panel. The back button hides it, and the escape button toggles it.
 * When it opens, it copies the offline player's Barbarian_Class ability sprites into the slot
 * images, read through the GameWorld and SpawnManager singletons. Dragging moves the panel under
 * the pointer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UnityEngine.Events;


namespace IxvaVo
{
    [Serializable]
    public struct Abilities_Menu_Ui_Panel : iMenu_Ui_Panel
    {
        public GameObject AbilitiesMenuPanel;
        public List<Ability_Slot> slots;

        public void onClick_Back_Button()
        {
            if (AbilitiesMenuPanel.activeInHierarchy == true)
            {
                AbilitiesMenuPanel.SetActive(false);
            }
        }

        public void onClick_Escape_Button()
        {
            if (AbilitiesMenuPanel.activeInHierarchy == false)
            {
                AbilitiesMenuPanel.SetActive(true);

                if (GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[SpawnManager._Script.offlinePlayerID] != null)
                {

                    Barbarian_Class barbarian_Class = GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[SpawnManager._Script.offlinePlayerID].GetComponent<Barbarian_Class>();
                    // Sprites are copied only when the ability list holds at least 27 entries;
                    // otherwise the panel stays open with the slot images unchanged.
                    if (barbarian_Class.BARBARIAN_CLASS_DATA.Abilities.Count < 27)
                        return;

                    // Slot i takes the sprite of ability i, so slot order follows ability order; a
                    // slot without an image, or an ability without a sprite, keeps its current
                    // image.
                    for (int _iter = 0; _iter < slots.Count; _iter++)
                    {
                        if (slots[_iter].abilityPower_imagee != null)
                        {
                            if (barbarian_Class.BARBARIAN_CLASS_DATA.Abilities[_iter].abilityPower_sprite != null)
                            {
                                slots[_iter].abilityPower_imagee.sprite = barbarian_Class.BARBARIAN_CLASS_DATA.Abilities[_iter].abilityPower_sprite;
                                GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[SpawnManager._Script.offlinePlayerID].thisGlobalUser.Write("0.");
                            }
                        }
                    }
                }
            }
            else
            {
                AbilitiesMenuPanel.SetActive(false);
            }

        }

        public void onClick_Next_Button()
        {
        }

        public void onClick_OpenTab()
        {
        }

        public void onMouseDrag(BaseEventData data)
        {
            PointerEventData pointerData = (PointerEventData)data;
            Vector2 localPoint;

            // Converts the pointer's screen position into a point local to the canvas rect, using
            // the canvas camera; data must be a PointerEventData or the cast throws.
            UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(UiManager._Script.canvas.transform as RectTransform, pointerData.position, UiManager._Script.canvas.worldCamera, out localPoint);
            // Maps that local point back to world space, so the panel's pivot follows the pointer.
            AbilitiesMenuPanel.transform.position = UiManager._Script.canvas.transform.TransformPoint(localPoint);
        }
    }
}
