namespace Edgewalker
{
    //the kinds of map tiles, stored as ints in mapTiles and bgMap
    public enum TileType
    {
        wall,
        start,
        finish,
        hazard,
        sparkly,
        air
    }
}
