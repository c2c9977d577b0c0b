namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// Byte-backed, so mode numbers must stay within 0–255; explicit values keep numbers fixed even
    /// if members are reordered.
    /// </summary>
    public enum FlightMode : byte
    {
        // 防止使用下载APM固件后，修改传入的指令造成飞机失控
        
        // Ardupilot预定义飞行模式
        STABILIZE /* 手动模式（L=0;R=0）,Car=STEERING */ = 0,
        ACRO /* 特技模式（L=0;R=0） */ = 1,
        ALT_HOLD /* 半自动模式（L=2;R=2） */ = 2,
        AUTO /* 航线飞行模式（L=3;R=3）*/ =3,
        GUIDED /* 导引模式（L=4;R=4） */ = 4,
        LOITER /* 悬停模式（L=5;R=1）*/=5,
        RTL /* 返航（L=6;R=1） */ = 6,
        CIRCLE /* 圆飞模式（L=7;R=4） */ = 7,
        POSITION /* POSITION（L=8;R=4） */ = 8,
        LAND /* 着陆模式（L=9;R=1） */ = 9,
		OF_LOITER = 10,
		 TOY /* 移动平台模式（L=7;R=8）*/ = 11
    }
}
