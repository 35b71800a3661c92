/*
 * Defines two independent enums, Area and Map; their members have no explicit values, so they
 * count from zero in declaration order.
 */
using UnityEngine;

public enum Area
{
    MD,
    LY,
    TCQD,
    ZCQD,
    DQ,
    DQ2,
    DQ3,
    YXG,
    SJLXJ,
    CYJY,
    DXKQ,
    QD28,
    LJXS,
    XM,
    SM,
    SD,
    SY,
    LXSJ,
    FD,
    FD2,
    FD3,
}

public enum Map
{
    提瓦特,
    涨潮群岛,
    退潮群岛,
    渊下宫,
    地下矿区,
    群岛28,
    三界路飨祭,
    琉形蜃境,
}
