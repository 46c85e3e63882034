/*
 * Boomerang projectile that flies one loop of an ellipse aimed along the launch direction and
 * comes back to the player. launchDart tweens progress from 0 to 1 over throwDuration. Each tween
 * step rebuilds the position from progress, the launch angle and the player's current position,
 * and the dart returns to its pool when the tween ends. InitSkill must run first, because the
 * flight reads throwDuration and the ellipse sizes. Hits damage enemies and spawn pooled
 * explosions without ending the flight.
 */
using DG.Tweening;
using UnityEngine;

public class NormalDart : EffectBase
{
    public float rotationSpeed = 720f;
    public float ellipseWidth = 3f;    // 椭圆长轴（水平方向）
    public float ellipseHeight = 2f;   // 椭圆短轴（垂直方向）
    public float throwDuration = 0.5f; // 飞行时间
    private Vector3 playerStartPosition;
    private float progress;

    /// <summary>
    /// 发射物体
    /// </summary>
    /// <param name="launchDirection"></param>
    /// <param name="player"></param>
    public void launchDart(Vector2 launchDirection,Player player)
    {
        launchDirection = launchDirection.normalized;
        playerStartPosition = player.transform.position;
        // This angle makes the rotation put the ellipse's far end on the launch direction.
        // Launching right gives atan2 0° and ellipseAngle 180°, and rotating the far point
        // (-2·width, 0) by -180° gives (2·width, 0).
        float ellipseAngle = 180f - Mathf.Atan2(launchDirection.y, launchDirection.x) * Mathf.Rad2Deg;

        progress = 0;
        DOTween.To(() => progress, x =>
        {
            progress = x;
            UpdateBoomerangPosition(ellipseAngle, player);
        }, 1f, throwDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
           MonoBaseManager<PoolTool>.GetInstance().ReturnObjectToPool(objName, gameObject);
        }
        );
    }

    private void UpdateBoomerangPosition(float ellipseAngle, Player player)
    {
      

        // 计算椭圆参数化坐标（参数化方程）
        float theta = progress * Mathf.PI * 2;
        // At progress 0 the point is (width, 0), which the left shift moves to (0, 0). The dart
        // therefore starts and ends on the player, and at progress 0.5 it sits at the far end,
        // (-2·width, 0).
        Vector2 ellipsePoint = new Vector2(
            Mathf.Cos(theta) * ellipseWidth,
            Mathf.Sin(theta) * ellipseHeight
        );

        // 将初始点调整到椭圆左侧
        ellipsePoint += Vector2.left * ellipseWidth;

        // 应用方向旋转
        ellipsePoint = Quaternion.Euler(0, 0, -ellipseAngle) * ellipsePoint;

        // 计算玩家移动偏移（适应玩家移动）
        Vector3 playerMovementOffset = player.transform.position - playerStartPosition;

        // 计算最终位置
        transform.position = playerStartPosition + (Vector3)ellipsePoint + playerMovementOffset;

        // 添加旋转动画
        transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
    }

    public override void InitSkill(SkillDataSO skillDataSO)
    {
        DartSO dartSO = skillDataSO as DartSO;
        value = dartSO.value;
        throwDuration = dartSO.timer;
        rotationSpeed = dartSO.rotationSpeed;
        ellipseHeight = dartSO.ellipseHeight;
        ellipseWidth = dartSO.ellipseWidth;
        audioClip = skillDataSO.skillAudioClip;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            return;
        }

        EnemyBase enemy =  other.GetComponent<EnemyBase>();
        if(enemy !=null)
        {
            enemy.TakeDamage(value);
        }

        //发送音效
        audioFXEvent.RaisEvent(audioClip, this);

        //爆炸
        ExplosionBase explosion = explosionPrefeb.GetComponent<ExplosionBase>();
         // The explosion is placed at the struck collider, and the dart itself keeps flying.
         MonoBaseManager<PoolTool>.GetInstance().GetObjectFromPool(explosion.ExplosionName).transform.position = other.transform.position;
    }
}
