/*
 * Plays footstep, jump and landing sounds for a moving object. Each frame Update derives speed
 * from the position change and calls CheckFoot, which picks a stride band by speed, raycasts down
 * to find the ground, reads the surface texture from terrain splat weights or a renderer's main
 * texture, and maps it to a TextureGroup by texture name. PlayStepSound chooses move, jump or
 * landing clips (or the defaults), PickAndPlay chooses one clip and a volume, and
 * FootStepSoundController.Step plays it on a free child AudioSource and records where the step
 * happened. Jumps and landings come from changes in the CharacterController's grounded flag
 * between frames.
 */
using System;
using UnityEngine;


/// <summary>
/// Ties surface textures, matched by texture name, to the clips played on them.
/// </summary>
[Serializable]
public class TextureGroup
{
    public string name;
    public Texture2D[] textures;
    public AudioClip[] moveClips;
    public AudioClip[] jumpClips;
    public AudioClip[] landingClips;
}

/// <summary>
/// One speed band: a step plays once the object has moved at least strideLength since the last step
/// while its speed falls in this band.
/// </summary>
[Serializable]
public class StrideToSound
{
    public string name;
    public float strideLength = 0.0f;
    public float maxStrideSpeed;
    public TextureGroup[] textureGroups;
}


class FootStepSoundController
{
    /// <summary>
    /// Index of the last clip picked, in whichever list was used; PickAndPlay rerolls to avoid it
    /// when nonConsecutive is set.
    /// </summary>
    public int lastClipIndex = -1;
    /// <summary>
    /// Volume of the first AudioSource, used by PickAndPlay as the base volume; stays 1 when there
    /// are no sources.
    /// </summary>
    public float originalVolume = 1.0f;
    public AudioSource[] audioSources;
    /// <summary>
    /// Position of the last step actually played; CheckFoot measures stride distance from here.
    /// </summary>
    public Vector3 lastPos;
    /// <summary>
    /// Rotating start index into audioSources.
    /// </summary>
    public int whichAudio;
    public Transform trans;
    public bool footGrounded;

    public FootStepSoundController(Transform t, AudioSource[] asrcs)
    {
        trans = t;
        audioSources = asrcs;
        if (asrcs.Length > 0)
            originalVolume = asrcs[0].volume;
    }

    /// <summary>
    /// Scans the sources starting at whichAudio, plays on the first idle one, then moves whichAudio
    /// one place on. With three sources and whichAudio 1: if source 1 is playing and source 2 is
    /// idle, source 2 plays and whichAudio becomes 2. If all are busy nothing plays, a warning is
    /// logged and lastPos stays put, so the step is retried on a later frame.
    /// </summary>
    public bool Step(AudioClip clip, float volume)
    {
        bool found = false;
        int availableIndex = 0;
        if (audioSources == null) return false;

        for (int i = 0; i < audioSources.Length; i++)
        {
            availableIndex = (i + whichAudio) % audioSources.Length;
            if (!audioSources[availableIndex].isPlaying)
            {
                found = true;
                whichAudio++;
                whichAudio %= audioSources.Length;
                break;
            }
        }
        if (found)
        {
            audioSources[availableIndex].clip = clip;
            audioSources[availableIndex].PlayOneShot(clip, volume);
            lastPos = trans.position;
        }
        else
        {
            Debug.LogWarning("AdvancedFootstepSystem: Out of available audio sources, " +
                             "consider adding more Foot Audio Objects");
        }
		
		return found;
    }
}


public class AdvFootstepSystem : MonoBehaviour
{
    /// <summary>
    /// Length of the downward ray that decides whether the object is on the ground.
    /// </summary>
    public float maxCheckLength = 1.2f;
    /// <summary>
    /// Compared both with the distance moved in one frame and with the derived speed.
    /// </summary>
    public float minVelocity = 0.01f;
    /// <summary>
    /// Seconds after level load during which no sounds play.
    /// </summary>
    public float initialSilence = 1.0f;

    public StrideToSound[] mapStrideToTextureGroups;
    public ChoiceType choiceType;

    public AudioClip[] defaultMoveClips;
    public AudioClip defaultJumpClip;
    public AudioClip defaultLandClip;

    public bool singleFoot;

    public bool nonConsecutive;
    public float volumeVariance;

    public bool fasterIsLouder;
    /// <summary>
    /// Speed at which fasterIsLouder reaches full volume; Start raises it to the largest
    /// maxStrideSpeed, never below 1.
    /// </summary>
    private float maxVelocityGiven = 1.0f;

    private Vector3 footLastPos;
    private Vector3 playerLastPos;
    private float curVelocity;
    private FootStepSoundController footController;

    private CharacterController charController;
    bool wasGrounded;

    bool warned;


    void Start()
    {
        // Every AudioSource under this object feeds the one controller.
        footController = new FootStepSoundController(transform,
                                                        GetComponentsInChildren<AudioSource>());
        playerLastPos = transform.position;

        // Falls back to any CharacterController under the root; without one, jumps and landings
        // are never detected.
        charController = GetComponent(typeof(CharacterController)) as CharacterController;
        if (charController == null)
            charController = transform.root.GetComponentInChildren(typeof(CharacterController)) as CharacterController;
        if (charController != null)
            wasGrounded = charController.isGrounded;

        if (fasterIsLouder)
        {
            if (mapStrideToTextureGroups.Length > 0)
            {
                for (int i = 0; i < mapStrideToTextureGroups.Length; i++)
                {
                    if (mapStrideToTextureGroups[i].maxStrideSpeed > maxVelocityGiven)
                        maxVelocityGiven = mapStrideToTextureGroups[i].maxStrideSpeed;
                }
            }
        }
    }


    void Update()
    {
        if (warned) return;

        // Speed is this frame's travel divided by deltaTime, e.g. 0.05 units in 0.02 s gives 2.5;
        // travel not above minVelocity counts as standing still.
        float playerCurDist = (playerLastPos - transform.position).magnitude;

        if (playerCurDist > minVelocity)
            curVelocity = (playerLastPos - transform.position).magnitude / Time.deltaTime;
        else
            curVelocity = 0.0f;

        playerLastPos = transform.position;

        // During the silent start the grounded state is still tracked, so the first frame
        // afterwards does not register a false landing or, in single-foot mode, a touchdown sound.
        if (Time.timeSinceLevelLoad < initialSilence)
        {
            if (singleFoot)
            {
				RaycastHit hit;
				if (Physics.Raycast(transform.position, -Vector3.up, out hit, maxCheckLength))
                    footController.footGrounded = true;
            }
            else if (charController)
                wasGrounded = charController.isGrounded;
        }
        else
        {
            if (footController.audioSources != null)
                CheckFoot(ref footController, 0);

            if (charController)
            {
                // Leaving the ground plays a jump sound (zDir 1) and touching it plays a landing
                // sound (zDir -1), judged against last frame's grounded flag.
                if (wasGrounded && !charController.isGrounded)
                    CheckFoot(ref footController, 1);
                else if (!wasGrounded && charController.isGrounded)
                    CheckFoot(ref footController, -1);

                wasGrounded = charController.isGrounded;
            }
        }
    }


    /// <summary>
    /// Decides whether a sound is due this frame and which clip group to use; returns true only if
    /// a clip was started.
    /// </summary>
    bool CheckFoot(ref FootStepSoundController footSoundController, int zDir)
    {
        bool ret = false;

        int strideIndex = -1;
        int i;
        // Picks the first band whose maxStrideSpeed covers curVelocity; the loop stops before the
        // last band, so faster speeds fall into it. With limits 2, 5 and 9, speed 6 gives band 2
        // and so does speed 12; with no bands strideIndex stays -1.
        if (mapStrideToTextureGroups.Length > 0)
        {
            for (i = 0; i < mapStrideToTextureGroups.Length - 1; i++)
            {
                if (curVelocity <= mapStrideToTextureGroups[i].maxStrideSpeed)
                {
                    break;
                }
            }
            strideIndex = i;
		}

		float difFromLast = (transform.position - footSoundController.lastPos).magnitude;
		
		if (curVelocity > minVelocity)
		{
			// && binds tighter than ||: single-foot mode, jumps and landings skip the stride
			// check, while normal steps need a band and enough distance since the last step, so
			// with no bands plain walking plays nothing.
			if (singleFoot || zDir != 0 || strideIndex >= 0 && difFromLast >= mapStrideToTextureGroups[strideIndex].strideLength)
			{
			
            string matName = null;
            RaycastHit hit;
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, maxCheckLength))
            {

                // In single-foot mode one sound plays per touchdown; the flag is cleared when the
                // ray misses.
                if (singleFoot && footSoundController.footGrounded)
                    return false;

                footSoundController.footGrounded = true;

                if (strideIndex < 0)
                {
                    ret = PlayStepSound(ref footSoundController, strideIndex, -1, zDir);
                }
                else if (hit.collider.GetComponent(typeof(TerrainCollider)) != null)
                {
                    Terrain terrain = hit.collider.GetComponent(typeof(Terrain)) as Terrain;
                    TerrainData tData = terrain.terrainData;
                    // Converts the offset from the terrain origin to alphamap cells, e.g. 25 units
                    // into a terrain 100 units wide with a 512-wide alphamap gives column 128.
                    int tX = (int)((transform.position.x - hit.transform.position.x) / tData.size.x * tData.alphamapWidth);
                    int tZ = (int)((transform.position.z - hit.transform.position.z) / tData.size.z * tData.alphamapHeight);
                    float[, ,] splat_point = tData.GetAlphamaps(tX, tZ, 1, 1);
                    float[] splats = new float[splat_point.GetUpperBound(2) + 1];  // elements
                    for (int splatIndex = 0; splatIndex < splats.Length; splatIndex++)
                        splats[splatIndex] = splat_point[0, 0, splatIndex];

                    // Uses the heaviest splat layer; on ties the first one found stays chosen.
                    if (choiceType == ChoiceType.max)
                    {
                        float max = 0;
                        int maxIndex = 0;
                        for (int splatIndex = 0; splatIndex < splats.Length; splatIndex++)
                        {
                            if (splats[splatIndex] > max)
                            {
                                maxIndex = splatIndex;
                                max = splats[splatIndex];
                            }
                        }
                        matName = tData.splatPrototypes[maxIndex].texture.name;
                    }
                    else  // weighted average
                    {
                        // Builds running totals and picks a layer with chance equal to its weight:
                        // weights 0.2, 0.5 and 0.3 give 0.2, 0.7 and 1.0, so a draw of 0.65
                        // selects layer 1; a draw past the final total falls back to the last
                        // layer.
                        int whichIndex = 0;
                        for (int splatIndex = 1; splatIndex < splats.Length; splatIndex++)
                            splats[splatIndex] += splats[splatIndex - 1];
                        float randSplat = UnityEngine.Random.value;
                        for (; whichIndex < splats.Length; whichIndex++)
                        {
                            if (randSplat < splats[whichIndex])
                                break;
                        }
                        if (whichIndex >= splats.Length)
                            whichIndex = splats.Length - 1;
                        matName = tData.splatPrototypes[whichIndex].texture.name;
                    }

                    // Finds the first group listing a texture with that name; if none matches, i
                    // ends at textureGroups.Length, which PlayStepSound reads as no match.
                    bool foundTextureGroup = false;
                    for (i = 0; !foundTextureGroup &&
                                    mapStrideToTextureGroups[strideIndex].textureGroups.Length > i; i++)
                    {
                        for (int tIndex = 0; tIndex <
                                mapStrideToTextureGroups[strideIndex].textureGroups[i].textures.Length; tIndex++)
                        {
                            if (mapStrideToTextureGroups[strideIndex].textureGroups[i].textures[tIndex].name == matName)
                            {
                                foundTextureGroup = true;
                                i--;  // so i remains where it was, as the matching index
                                break;
                            }
                        }
                    }
                    ret = PlayStepSound(ref footSoundController, strideIndex, i, zDir);
                }
                else
                {
                    // Without a Renderer no sound plays, though footGrounded has already been set.
                    Renderer rend = hit.collider.GetComponent(typeof(Renderer)) as Renderer;
                    if (rend != null)
                    {
                        if (rend.material != null && rend.material.mainTexture != null)
                        {
                            matName = rend.material.mainTexture.name;
                        }

                        if (matName == null || matName == "")
                        {

                            // Pointing i past the last group selects the default clips.
                            i = mapStrideToTextureGroups[strideIndex].textureGroups.Length;
                        }
                        else
                        {
                            bool foundTextureGroup = false;
                            for (i = 0; !foundTextureGroup &&
                                    mapStrideToTextureGroups[strideIndex].textureGroups.Length > i; i++)
                            {
                                for (int tIndex = 0; tIndex <
                                        mapStrideToTextureGroups[strideIndex].textureGroups[i].textures.Length; tIndex++)
                                {
                                    if (mapStrideToTextureGroups[strideIndex].textureGroups[i].textures[tIndex].name == matName)
                                    {
                                        foundTextureGroup = true;
                                        i--;  // so i remains where it was, as the matching index
                                        break;
                                    }
                                }
                            }
                        }
                        ret = PlayStepSound(ref footSoundController, strideIndex, i, zDir);
                    }
				}
            }
            else  // for single foot pattern, when airborn
            {
                // The ray missed, so the foot counts as airborne and the next touchdown in
                // single-foot mode can sound again.
                if (footSoundController.footGrounded)
                    footSoundController.footGrounded = false;
            }
			}
		}
        return ret;
    }


    /// <summary>
    /// i is a texture group index, or textureGroups.Length for no match; zDir is 0 for a step,
    /// positive for a jump and negative for a landing.
    /// </summary>
    bool PlayStepSound(ref FootStepSoundController footSoundController, int strideIndex, int i, int zDir)
    {
        bool ret = false;
        // The default clips are used when there is no band, no matching group, or the group has no
        // move clips; a jump or landing takes the default jump or landing clip.
        if (strideIndex < 0 || i == mapStrideToTextureGroups[strideIndex].textureGroups.Length ||
                  mapStrideToTextureGroups[strideIndex].textureGroups[i].moveClips.Length == 0)
        {
            ret = PickAndPlay(zDir == 0 ? defaultMoveClips : new AudioClip[] { zDir > 0 ? defaultJumpClip : defaultLandClip }, footSoundController);
        }
        else if (zDir == 0)
        {
            ret = PickAndPlay(mapStrideToTextureGroups[strideIndex].textureGroups[i].moveClips, footSoundController);
        }
        else if (zDir > 0)
        {
            // Only an empty moveClips list selects the defaults; an empty jump or landing list
            // here plays nothing.
            ret = PickAndPlay(mapStrideToTextureGroups[strideIndex].textureGroups[i].jumpClips, footSoundController);
        }
        else
        {
            ret = PickAndPlay(mapStrideToTextureGroups[strideIndex].textureGroups[i].landingClips, footSoundController);
        }
        return ret;
    }


    /// <summary>
    /// Returns false for an empty list; otherwise returns Step's result, which is false when every
    /// source is busy.
    /// </summary>
    bool PickAndPlay(AudioClip[] clips, FootStepSoundController footSoundController)
    {
        if (clips.Length > 0)
        {
            int clipToUse = UnityEngine.Random.Range(0, clips.Length);

            if (nonConsecutive)
            {
                // Rerolls until the pick differs from the last one; with a single clip, repeats
                // are allowed.
                while (clips.Length > 1 && clipToUse == footSoundController.lastClipIndex)
                    clipToUse = UnityEngine.Random.Range(0, clips.Length);
            }

            footSoundController.lastClipIndex = clipToUse;

            float muliplyVolume = footSoundController.originalVolume;
            float addVariance = UnityEngine.Random.Range(-volumeVariance, volumeVariance);

            // Moves the volume from originalVolume toward 1 in proportion to speed and widens the
            // variance from half to full: originalVolume 0.4, max 5 and speed 2.5 give 0.7, and a
            // variance draw of 0.1 becomes 0.075. Above the max the base is 1 and the variance is
            // unscaled.
            if (fasterIsLouder)
            {
                if (curVelocity > maxVelocityGiven)
                    muliplyVolume = 1;
                else
                {
                    float strideVolumeMult = curVelocity / maxVelocityGiven;
                    muliplyVolume += (1 - muliplyVolume) * strideVolumeMult;
                    addVariance = (addVariance / 2.0f) + (addVariance / 2.0f) * strideVolumeMult;
                }
            }

            // The clamp keeps the final volume within 0 to 1 after the variance is added.
            muliplyVolume = Mathf.Clamp(muliplyVolume + addVariance, 0.0f, 1.0f);
            return footSoundController.Step(clips[clipToUse], muliplyVolume);
        }
		return false;
    }
}
