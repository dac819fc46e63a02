/*
 * Loads the run, drop, dead and slide sprite lists for the saved skin from Resources, and exposes
 * methods that each put one frame from a list on the sprite renderer. The last two methods pass
 * death and the end of a slide on to the game and bunny controllers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BunnyAnimatorHandler : MonoBehaviour {
    public BunnyModel.SkinModel skinModel;

    private readonly string BUNNIES_PATH = "bunnies/";
    private readonly string RUN_PATH = "run";
    private readonly string DEAD_PATH = "dead";
    private readonly string DROP_PATH = "drop";
    private readonly string SLIDE_PATH = "slide";
    private readonly string[] bunnyNames = new string[] { "funny", "loszka", "clown", "ninja", "pixel", "pika", "dziad", "afro", "mice", "pork", "kurak", "jelly" };

    new private SpriteRenderer renderer;

    private List<Sprite> shadows;

    private int runIndex;

    private void Start() {
        // bunnyIndex from the save data must lie in 0 to 11 to match the twelve names. Index 2,
        // for example, loads from "bunnies/clown/run" and the sibling folders.
        LoadSkinModel(bunnyNames[MPlugin.Instance.SaveData.bunnyIndex]);
        // The frame methods use renderer, so they work only after Start.
        renderer = GetComponent<SpriteRenderer>();
        shadows = App.Instance.model.bunny.shadows;
        runIndex = 0;
    }

    private void LoadSkinModel(string name) {
        skinModel = new BunnyModel.SkinModel();
        skinModel.running = Resources.LoadAll<Sprite>(string.Format("{0}{1}/{2}", BUNNIES_PATH, name, RUN_PATH)).ToList<Sprite>();
        skinModel.drop = Resources.LoadAll<Sprite>(string.Format("{0}{1}/{2}", BUNNIES_PATH, name, DROP_PATH)).ToList<Sprite>();
        skinModel.dead = Resources.LoadAll<Sprite>(string.Format("{0}{1}/{2}", BUNNIES_PATH, name, DEAD_PATH)).ToList<Sprite>();

        skinModel.slideDown = Resources.LoadAll<Sprite>(string.Format("{0}{1}/{2}", BUNNIES_PATH, name, SLIDE_PATH)).ToList<Sprite>();
    }

    public void RunAnimation() {
        renderer.sprite = skinModel.running[runIndex];
        runIndex++;
        // Wraps to the first frame after the last.
        if (runIndex >= skinModel.running.Count)
            runIndex = 0;
    }

    public void SlideAnimation(int index) {
        // Slide frames come from the run list starting at its sixth sprite, so index 0 shows frame
        // 5.
        renderer.sprite = skinModel.running[index + 5];
    }

    public void DeadAnimation(int index) {
        // Only the first death frame raises the sprite to sorting order 99, turns off its collider
        // and plays the death sound, so these happen once per death.
        if (index == 0) {
            renderer.sortingOrder = 99;
            renderer.GetComponent<BoxCollider2D>().enabled = false;
            App.Instance.controller.music.DeathSound();
        }
        renderer.sprite = skinModel.dead[index];
    }

    public void JumpAnimation(int index) {
        renderer.sprite = skinModel.running[index];
    }
    public void DropAnimation(int index) {
        renderer.sprite = skinModel.drop[index];
    }

    public void PlayerDeath() { App.Instance.controller.game.PlayerDeath(); }
    public void SlideUpEnded() { App.Instance.controller.bunny.SlideUpEnded(); }
}
