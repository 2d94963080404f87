/*
 * Manages focus and input blocking over a popup's lifetime. On enable it selects _SelectedEnable,
 * refreshes its highlight, sprite and cursor components, and stops _Main from taking input. On
 * disable it gives selection back to _SelectedDisable and restores _Main. SetChangeScene(true)
 * must be called before a scene change disables the popup, so the restore is skipped.
 */
using UnityEngine;
using System;

public class PopupSelected : MonoBehaviour
{
    public GameObject _SelectedEnable;
    public GameObject _SelectedDisable;
    public GameObject _Main;
    private bool _IsChangeScene = false;
    public bool _UseAnimation = true;

    private void OnEnable()
    {
        Helper.SetFirstSelected(this._SelectedEnable);
        if (_UseAnimation)
        {
            // _SelectedEnable must carry an Animator, a SelectedAnimHandler, a
            // SelectedSpriteHandler and a CursorHandler.
            this._SelectedEnable.GetComponent<Animator>().SetBool("CustomHighlighted", true);
            this._SelectedEnable.GetComponent<SelectedAnimHandler>().SetAnim();
        }
        this._SelectedEnable.GetComponent<SelectedSpriteHandler>().SetSprite();
        this._SelectedEnable.GetComponent<CursorHandler>().SetCursor();

        // In both landscape scenes, _Main's CanvasGroup is left untouched, both here and on
        // disable.
        if (!Application.loadedLevelName.Equals("GameLandscape") && !Application.loadedLevelName.Equals("GameLandscape2"))
        {
            _Main.GetComponent<CanvasGroup>().interactable = false;
            _Main.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }

    private void OnDisable()
    {
        // The null check covers teardown, when _Main may already be destroyed and so compares
        // equal to null.
        if ((!_IsChangeScene) && _Main != null)
        {
            Helper.SetFirstSelected(this._SelectedDisable);

            if (!Application.loadedLevelName.Equals("GameLandscape") && !Application.loadedLevelName.Equals("GameLandscape2"))
            {
                _Main.GetComponent<CanvasGroup>().interactable = true;
                _Main.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
        }
    }

    public void SetChangeScene(bool value)
    {
        _IsChangeScene = value;
    }
}
