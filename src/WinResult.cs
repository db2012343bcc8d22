/*
 * Shows the end-of-game result panel and handles its two buttons. On enable it pauses game time,
 * stops the music, saves the score and fills the texts with score, new-record or victory status,
 * kills, difficulty and play time. Returning to the menu fades a black overlay in before loading
 * the start scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinResult : MonoBehaviour {
    public Text text_maxScore;
    public Text text_score;

    public Text text_info;//基本信息

    public CanvasGroup imgblack;

    private void OnEnable() {
        // Gameplay pauses from here on, so the fade below must use unscaled time.
        Time.timeScale = 0f;

        SoundMgr.instance.UpdateBgm(-1);//关闭音乐

        //显示得分信息
        text_score.text = DefSys.instance.score + LangMgr.instance.Get("得分单位"); 
        bool[] result = DefSys.instance.SaveScore();
        if (result[0]) {//新记录
            text_maxScore.text = LangMgr.instance.Get("新纪录");
            text_maxScore.gameObject.SetActive(true);
        } else {
            // Clears the text but leaves the object's active state unchanged.
            text_maxScore.text = null;
        }
        //显示基础信息
        string str = LangMgr.instance.Get("消灭敌舰") + DefSys.instance.record_beatEnemy +
        LangMgr.instance.Get("游戏难度") + LangMgr.instance.Get("难度" + PlayerPrefs.GetInt("gamelevel", 2)) + 
        LangMgr.instance.Get("游戏时长") + GetTimeString((int)DefSys.instance.record_time);
            
        //如果通关就显示通关状态
        if(result[1]) {
            str += "\n<color=red>" + LangMgr.instance.Get("通关信息") + "</color>";
            // A clear overrides the new-record text set above.
            text_maxScore.gameObject.SetActive(true);
            text_maxScore.text = LangMgr.instance.Get("胜利");
        }
        text_info.text = str;
    }

    //再来一局
    public void ClickBtnAgain() {
        SoundMgr.instance.PlaySound("btn_1");

        SceneManager.LoadSceneAsync("GameScene");//重新加载场景
    }

    //返回主菜单
    public void ClickBtnReturn() {

        SoundMgr.instance.PlaySound("btn_1");

        SoundMgr.instance.UpdateBgm(-1);//关闭音乐
        StartCoroutine(ReturnToStartMenu());
    }

    IEnumerator ReturnToStartMenu() {
        //淡出游戏
        imgblack.gameObject.SetActive(true);
        float t = 0f;
        while (t < 1f) {
            // Unscaled time still advances while timeScale is 0, so alpha reaches 1 after about
            // 0.2 seconds.
            t += Time.unscaledDeltaTime / 0.2f;
            imgblack.alpha = t;
            yield return null;
        }
        // t can overshoot 1 on the last frame.
        imgblack.alpha = 1;

        //重新加载场景
        SceneManager.LoadScene("StartMenu");
    }

    //数据转时间
    string GetTimeString(int seconds) {
        // For example, 3725 seconds gives 1 hour, 2 minutes and 5 seconds.
        int hours = seconds / 3600;
        int minutes = (seconds % 3600) / 60;
        int remainingSeconds = (seconds % 3600) % 60;

        string time = string.Empty;
        if (hours > 0) {
            time = time + hours + LangMgr.instance.Get("小时");
        }
        // Minutes are still shown after hours even when zero, so 3605 gives 1, 0 and 5.
        if (minutes > 0 || hours > 0) {
            time = time + minutes + LangMgr.instance.Get("分");
        }
        time = time + remainingSeconds + LangMgr.instance.Get("秒");
        return time;
    }
}
