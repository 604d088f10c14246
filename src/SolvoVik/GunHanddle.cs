/*
 * Turns the held "Fire" button into weapon launches and the held "Fire2" button into weapon
 * switches. Fire is read from Unity's Input or from CFInput, depending on the InputControl mode.
 * While GlobalConstant.CanUseStinger is true, a launch needs ammo, or else spends the single spare
 * shot in count, which schedules CanUseStinger to turn off half a second later. Once it is off,
 * holding Fire refills count and then opens the recover panel and freezes time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Stores;
namespace SolvoVik
{
    public class GunHanddle : MonoBehaviour
    {
        public WeaponController weapon;
        private InputControl input;
        private GamePlay gameplay;
        /// <summary>
        /// Shared static gate that both launch branches require, in addition to ammo or a spare
        /// shot.
        /// </summary>
        public static bool canLounchWeapon;
        /// <summary>
        /// Spare launch allowed after ammo runs out; it cycles between 1 and 0.
        /// </summary>
        private int count = 1;

        private void Start()
        {
            gameplay = FindObjectOfType<GamePlay>();
            input = FindObjectOfType<InputControl>();
            // Resets the shared static flag whenever this component starts.
            GlobalConstant.CanUseStinger = true;
        }

        private void Update()
        {
            if (input.control == InputControl.Control.KeyBoard)
            {

                if (Input.GetButton("Fire"))
                {
                    if (weapon)
                    {
                        if (GlobalConstant.CanUseStinger)
                        {
                            // Ammo goes first, so count is spent only when ammo is 0.
                            if (weapon.GetComponent<WeaponBehavior>().ammo > 0 && canLounchWeapon)
                            {
                                weapon.LaunchWeapon();
                            }
                            else if (count > 0 && canLounchWeapon)
                            {
                                // With count 1 this launches once, leaves count at 0 and starts
                                // the 0.5 s shutoff.
                                count--;
                                weapon.LaunchWeapon();
                                StartCoroutine(changeState());
                            }
                        }
                        else
                        {

                            // Trace from count 0: the first held frame sets count to 1, and the
                            // next opens the panel and sets timeScale to 0.
                            if (count == 0)
                            {
                                count = 1;
                            }
                            else if (count == 1 && gameplay.recoverStingerPannel.activeSelf == false)
                            {
                                gameplay.recoverStingerPannel.SetActive(true);
                                Time.timeScale = 0;
                            }
                        }
                    }
                }
            }
            else if (input.control == InputControl.Control.Mobile)
            {
                // Mirrors the keyboard branch exactly, reading the button through CFInput instead.
                if (CFInput.GetButton("Fire"))
                {
                    if (weapon)
                    {
                        if (GlobalConstant.CanUseStinger)
                        {
                            if (weapon.GetComponent<WeaponBehavior>().ammo > 0 && canLounchWeapon)
                            {
                                weapon.LaunchWeapon();
                            }
                            else if (count > 0 && canLounchWeapon)
                            {
                                count--;
                                weapon.LaunchWeapon();
                                StartCoroutine(changeState());
                            }
                        }
                        else
                        {

                            if (count == 0)
                            {
                                count = 1;
                            }
                            else if (count == 1 && gameplay.recoverStingerPannel.activeSelf == false)
                            {
                                gameplay.recoverStingerPannel.SetActive(true);
                                Time.timeScale = 0;
                            }
                        }
                    }
                }
            }

            // Read through Input in both modes and fires on every held frame.
            if (Input.GetButton("Fire2"))
            {
                if (weapon)
                {
                    weapon.SwitchWeapon();
                }
            }

        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so this delay does not finish while timeScale is 0.
        /// </summary>
        IEnumerator changeState()
        {
            yield return new WaitForSeconds(0.5f);
            GlobalConstant.CanUseStinger = false;
        }
    }
}
