/*
 * Brings up the main scene on a coroutine started through the MagicThread singleton, mapping each
 * stage onto a share of progress. Scene loading covers 0 to 0.5, configuration tables 0.5 to 0.8,
 * and NGUI atlases 0.8 to 1. The scene is shown only after all three stages finish, and isDone is
 * set one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PackTool
{
    /// <summary>
    /// 初始化话主场景
    /// </summary>
    public class MainSceneLoad : ASyncOperation
    {
        public MainSceneLoad()
        {
            SingletonMonoBehaviour<MagicThread>.Instance.StartCoroutine(Load());
        }

        IEnumerator Load()
        {
            SceneLoad load = SceneLoad.Load("Levels/main.unity");
            while (!load.isDone)
            {
                this.progress = 0.5f * load.progress;
                yield return 0;
            }

            // 初始化配置表
            AllConfigLoad.Init();
            // If configuration was started earlier, Init does nothing, and this wait ends as soon
            // as that earlier load reports done.
            while (!AllConfigLoad.instance.isDone)
            {
                this.progress = 0.5f + 0.3f * AllConfigLoad.instance.progress;
				yield return 0;
            }

            this.progress = 0.8f;

            AssetLoad<UIAtlas>.Data d = null;
            string atlaspath = null;


            // 加载Atlas
            for (int i = 0; i < UISpriteDataLoad.AtlasList.Count; i++)
            {
                atlaspath = UISpriteDataLoad.AtlasList[i];

                // Paths containing background1 are skipped without being loaded or updating
                // progress.
                if (atlaspath.Contains("background1"))
                {
                    continue;
                }

                d = NGUIAtlasLoad.LoadAsync(atlaspath);
                atlaspath = null;

                while (!d.isDone)
                {
                    yield return 0;
                }

                d.SubRef();

                // Progress after atlas i is 0.8 + 0.2 * i / count, for example 0.88 after index 4
                // of 10. It reaches 1 only after the loop.
                progress = 0.8f + 0.2f * ((1f * i) / UISpriteDataLoad.AtlasList.Count);
            }

            this.progress = 1f;
            yield return 0;
            load.Show();
            yield return 0;
            this.isDone = true;
        }
    }
}
