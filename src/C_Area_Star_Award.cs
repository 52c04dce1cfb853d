using System.Collections.Generic;

/// <summary>
/// An area's star award: the items given once the area's levels hold starCount stars.
/// </summary>
public class C_Area_Star_Award
{
    public int starCount;
    public C_Item_With_Number[] levelAreaStarAwards;
}

/// <summary>
/// All star awards of one difficulty_area (area * 10 + difficulty).
/// </summary>
public class C_Difficulty_Area_Award
{
    public List<C_Area_Star_Award> levelAreaStarAwards = new List<C_Area_Star_Award>();
}
