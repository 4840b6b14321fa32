/*
 * Treats each texture as 32 pixels square, cut into a 4×4 grid of 8×8 tiles, and rewrites every
 * border tile so it joins the textures around it, while the center tiles keep their raw pixels.
 * Each tile is built through stages that call one another recursively. Base reads the raw tile,
 * and Tiled swaps border tiles for other tiles of the same texture where a neighbor matches.
 * Blended mixes in a blending neighbor's colors by a position-dependent weight, and Overlapped
 * lets an overriding neighbor's pixels replace them past per-row thresholds. A neighbor's
 * contribution comes from running the same stages on an AlternateTexture wrapper. Two static
 * dictionaries shared by every call memoize base tiles and staged tiles.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;
using BlendableTextureExtensions;

public class TextureBlending
{
    /// <summary>
    /// With these values numTiles is 4, so indices 1 and 2 are the center rows and columns and 0
    /// and 3 are the border. The helpers below return the literal indices 1, 2 and 7, which line up
    /// with these values.
    /// </summary>
    static int textureSize = 32;
    static int blockSize = 8;
    static int sqrBlockSize = blockSize * blockSize;
    static int numTiles = textureSize / blockSize;

    /// <summary>
    /// Holds one threshold per pixel index within a tile. OverlapColor indexes it by i or j, so it
    /// needs at least blockSize entries.
    /// </summary>
    static float[] overlapThresholds = new float[] { 0.5f, 0.7f, 0.8f, 0.9f, 0.6f, 0.65f, 0.55f, 0.425f };

    static BaseTileComparer baseComp = new BaseTileComparer();
    static BlendableTextureComparer comp = new BlendableTextureComparer();
    /// <summary>
    /// Raw tiles keyed by texture ID and tile position. The dictionary is static, so it lives
    /// across every BlendTexture call, and both writers check ContainsKey first, so a stored entry
    /// is never replaced.
    /// </summary>
    static Dictionary<BaseTileKey, Color[,]> baseTiles = new Dictionary<BaseTileKey, Color[,]>(baseComp);
    /// <summary>
    /// Staged tiles keyed by texture ID, position, stage and the neighbor IDs, so equal IDs with
    /// equal surroundings reuse one result array.
    /// </summary>
    static Dictionary<CachedTileKey, Color[,]> cachedTiles = new Dictionary<CachedTileKey, Color[,]>(comp); 

    /// <summary>
    /// Stands in for a neighbor when computing its side of a shared border. Pixels, ID and the
    /// match, blend and override tests all come from alternate; only neighbors come from original.
    /// Running a stage on it gives the neighbor's tile at this same position as if the neighbor sat
    /// where the original is. Its cache key pairs the neighbor's ID with the original's
    /// surroundings.
    /// </summary>
    class AlternateTexture : BlendableTexture
    {
        BlendableTexture original;
        BlendableTexture alternate;
        public AlternateTexture(BlendableTexture original, BlendableTexture alternate)
        {
            this.original = original;
            this.alternate = alternate;
        }

        public void ApplyTextureTile(Color[,] tile, int tileX, int tileY)
        {
            alternate.ApplyTextureTile(tile, tileX, tileY);
        }

        public Color[,] GetTextureTile(int tileX, int tileY)
        {
            return alternate.GetTextureTile(tileX, tileY);
        }

        public bool MatchesWith(BlendableTexture other)
        {
            return alternate.MatchesWith(other);
        }

        public bool BlendsWith(BlendableTexture other)
        {
            return alternate.BlendsWith(other);
        }

        public bool IsOverriddenBy(BlendableTexture other)
        {
            return alternate.IsOverriddenBy(other);
        }

        /// <summary>
        /// This is the only member that reads original, so any neighbor lookup made while building
        /// the alternate's tile sees the original's surroundings.
        /// </summary>
        public BlendableTexture GetNeighbor(Direction8.Direction dir)
        {
            return original.GetNeighbor(dir);
        }

        public string GetTextureID()
        {
            return alternate.GetTextureID();
        }

    }

    

    /// <summary>
    /// Identifies a raw tile by texture ID alone, so textures that report the same ID share base
    /// tiles.
    /// </summary>
    struct BaseTileKey
    {
        public string textureID;
        public int tileX;
        public int tileY;
        public BaseTileKey(BlendableTexture input, int tileX, int tileY)
        {
            this.textureID = input.GetTextureID();
            this.tileX = tileX;
            this.tileY = tileY;
        }
    }

    class BaseTileComparer : IEqualityComparer<BaseTileKey>
    {
        public bool Equals(BaseTileKey t1, BaseTileKey t2)
        {
            return t1.textureID == t2.textureID && t1.tileX == t2.tileX && t1.tileY == t2.tileY;
        }

        /// <summary>
        /// Built from the same three fields Equals compares, so equal keys always hash alike.
        /// </summary>
        public int GetHashCode(BaseTileKey t1)
        {
            return (t1.textureID + "_" + t1.tileX + "_" + t1.tileY).GetHashCode();
        }
    }

    /// <summary>
    /// Records the neighbor IDs when the key is made, so a cached tile is only reused when the
    /// surroundings that shaped it are the same.
    /// </summary>
    struct CachedTileKey
    {
        public string textureID;
        public string[] neighbors;
        public int tileX;
        public int tileY;
        public BlendingStage stage;
     
        public CachedTileKey(BlendableTexture input, int tileX, int tileY, BlendingStage stage)
        {
            this.textureID = input.GetTextureID();
            this.stage = stage;
            this.tileX = tileX;
            this.tileY = tileY;
            // Neighbor IDs are stored in the order GetDirections returns, and the comparer matches
            // them by index, so every key must use that order. A missing neighbor is stored as
            // null.
            Direction8.Direction[] directions = Direction8.GetDirections();
            neighbors = new string[directions.Length];
            for(int i = 0; i < neighbors.Length; i++)
            {
                BlendableTexture neighbor = input.GetNeighbor(directions[i]);
                neighbors[i] = neighbor == null ? null : neighbor.GetTextureID();
            }
        }
    }

    
    class BlendableTextureComparer : IEqualityComparer<CachedTileKey>
    {
        /// <summary>
        /// ID, position and stage must match first. After that, neighbor slots match pairwise,
        /// where null equals only null. The loop runs over t1's length, relying on both arrays
        /// coming from GetDirections.
        /// </summary>
        public bool Equals(CachedTileKey t1, CachedTileKey t2)
        {
            if(t1.textureID != t2.textureID || t1.tileX != t2.tileX || t1.tileY != t2.tileY || t1.stage != t2.stage)
            {
                return false;
            }
            for(int i = 0; i < t1.neighbors.Length; i++)
            {
                if(t1.neighbors[i] != null || t2.neighbors[i] != null){
                    if(t1.neighbors[i] == null || t2.neighbors[i] == null || t1.neighbors[i] != t2.neighbors[i])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Concatenates the ID, each neighbor ID (with "_" for none), the position and the stage
        /// name. Every part is also compared by Equals, so equal keys hash alike.
        /// </summary>
        public int GetHashCode(CachedTileKey t1)
        {
            string hashString = t1.textureID;
            for (int i = 0; i < t1.neighbors.Length; i++){
                hashString += t1.neighbors[i] == null ? "_" : t1.neighbors[i];
            }
            hashString += t1.tileX + "_" + t1.tileY;
            hashString += t1.stage.ToString();
            return hashString.GetHashCode();
        }
    }

    /// <summary>
    /// Stores the texture's raw tile for each grid position, skipping positions already stored for
    /// that ID. A texture never passed here is read at its first Base lookup, from whatever its
    /// pixels are at that moment.
    /// </summary>
    public static void WriteBaseTexture(BlendableTexture texture)
    {
        for (int i = 0; i < numTiles; i++)
        {
            for (int j = 0; j < numTiles; j++)
            {
                BaseTileKey tileKey = new BaseTileKey(texture, i, j);
                if (!baseTiles.ContainsKey(tileKey))
                {
                    baseTiles[tileKey] = texture.GetTextureTile(i, j);
                }
            }
        }
    }


    public static void BlendTexture(BlendableTexture texture)
    {
        // This has to come before the loop. ApplyTextureTile overwrites pixels, and later tiles in
        // the loop read base tiles at other positions of this texture, which would otherwise
        // already be blended.
        WriteBaseTexture(texture);
        for(int i = 0; i < numTiles; i++)
        {
            for(int j = 0; j < numTiles; j++)
            {
                // The array passed here is the same instance held in cachedTiles.
                texture.ApplyTextureTile(GetBlendedTileTexture(texture, i, j, BlendingStage.Overlapped), i, j);
            }
        }

    }

    /// <summary>
    /// Stages in build order: Tiled is made from Base, Blended from Tiled, and Overlapped from
    /// Blended.
    /// </summary>
    private enum BlendingStage { Base, Tiled, Blended, Overlapped};

    /// <summary>
    /// Memoized recursive builder. Every stage above Base checks cachedTiles first, then derives
    /// the tile from lower stages of this texture and, where a neighbor qualifies, of an
    /// AlternateTexture for that neighbor at the same position. Center tiles are the raw tile at
    /// every stage. The returned array is the cached one, so writing into it changes what later
    /// lookups return.
    /// </summary>
    private static Color[,] GetBlendedTileTexture(BlendableTexture texture, int tileX, int tileY, BlendingStage stage)
    {
        // Base tiles use their own cache, whose key has no neighbors, because raw pixels do not
        // depend on surroundings.
        if(stage == BlendingStage.Base)
        {
            BaseTileKey tileKey = new BaseTileKey(texture, tileX, tileY);
            if (!baseTiles.ContainsKey(tileKey))
            {
                baseTiles[tileKey] = texture.GetTextureTile(tileX, tileY);
            }
            return baseTiles[tileKey];
        }
        CachedTileKey key = new CachedTileKey(texture, tileX, tileY, stage);
        if (cachedTiles.ContainsKey(key)) return cachedTiles[key];
        Color[,] result = new Color[blockSize, blockSize];

        // In the Tiled stage, a border tile whose neighbor matches is replaced by an interior or
        // edge tile of the same texture. With no match, the tile keeps its raw pixels.
        if (stage == BlendingStage.Tiled)
        {
            if (TileIsCenter(tileX, tileY))
            {
                result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Base);
            }
            else if (TileIsCorner(tileX, tileY))
            {
                // A corner checks three neighbors: the diagonal it faces (DownLeft for (0, 0)) and
                // that diagonal's horizontal and vertical components.
                Direction8.Direction dirDiag = GetTileNeighborDirection(tileX, tileY);
                Direction8.Direction dirHoriz = Direction8.GetComponent(dirDiag, Direction8.Axis.Horizontal);
                Direction8.Direction dirVert = Direction8.GetComponent(dirDiag, Direction8.Axis.Vertical);
                bool diag = texture.HasMatchingTile(dirDiag);
                bool horiz = texture.HasMatchingTile(dirHoriz);
                bool vert = texture.HasMatchingTile(dirVert);
                // When all three match, the corner becomes a center tile; for (0, 0),
                // GetCenterTileX and GetCenterTileY give (2, 2).
                if(diag && horiz && vert)
                {
                    result = GetBlendedTileTexture(texture, GetCenterTileX(tileX, tileY), GetCenterTileY(tileX, tileY), BlendingStage.Base);
                }
                else if(horiz && vert)
                {
                    // When both sides match but the diagonal does not, the corner is split
                    // diagonally between two edge tiles, one in its own row (horizontal) and one
                    // in its own column (vertical). For (0, 0) these are (2, 0) and (0, 2).
                    Color[,] horizTile = GetBlendedTileTexture(texture, TilingGetEdgeTileX(tileX, tileY, Direction8.Axis.Horizontal), TilingGetEdgeTileY(tileX, tileY, Direction8.Axis.Horizontal), BlendingStage.Base);
                    Color[,] vertTile = GetBlendedTileTexture(texture, TilingGetEdgeTileX(tileX, tileY, Direction8.Axis.Vertical), TilingGetEdgeTileY(tileX, tileY, Direction8.Axis.Vertical), BlendingStage.Base);
                    result = new Color[blockSize, blockSize];
                    for (int i = 0; i < blockSize; i++)
                    {
                        for (int j = 0; j < blockSize; j++)
                        {
                            // Pixels for which CheckCornerTileDiagonal returns true, including
                            // those on the diagonal itself, come from the vertical edge tile.
                            if(CheckCornerTileDiagonal(tileX, tileY, i, j))
                            {
                                result[i, j] = vertTile[i, j];
                            }
                            else
                            {
                                result[i, j] = horizTile[i, j];
                            }
                        }
                    }
                }
                else if (horiz)
                {
                    // When only one side matches, the whole corner takes that side's edge tile.
                    result = GetBlendedTileTexture(texture, TilingGetEdgeTileX(tileX, tileY, Direction8.Axis.Horizontal), TilingGetEdgeTileY(tileX, tileY, Direction8.Axis.Horizontal), BlendingStage.Base);
                }
                else if (vert)
                {
                    result = GetBlendedTileTexture(texture, TilingGetEdgeTileX(tileX, tileY, Direction8.Axis.Vertical), TilingGetEdgeTileY(tileX, tileY, Direction8.Axis.Vertical), BlendingStage.Base);
                }
                else
                {
                    result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Base);
                }
            } else
            //edge
            {
                // An edge tile checks only the neighbor it faces. On a match it becomes a center
                // tile; for example, left edge (0, 1) becomes (2, 1) and bottom edge (1, 0)
                // becomes (1, 2).
                Direction8.Direction dir = GetTileNeighborDirection(tileX, tileY);
                if (texture.HasMatchingTile(dir))
                {
                    result = GetBlendedTileTexture(texture, GetCenterTileX(tileX, tileY), GetCenterTileY(tileX, tileY), BlendingStage.Base);
                }
                else {
                    result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Base);
                }
                
            }
            
        }
        // In the Blended stage, a border tile whose neighbor blends is mixed with that neighbor's
        // Tiled tile at the same position. The mix is weighted by GetEnergy.
        if (stage == BlendingStage.Blended)
        {
            if (TileIsCenter(tileX, tileY))
            {
                result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Base);
            }
            else if (TileIsCorner(tileX, tileY)) //corner
            {
                Direction8.Direction dirDiag = GetTileNeighborDirection(tileX, tileY);
                Direction8.Direction dirHoriz = Direction8.GetComponent(dirDiag, Direction8.Axis.Horizontal);
                Direction8.Direction dirVert = Direction8.GetComponent(dirDiag, Direction8.Axis.Vertical);

                result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Tiled); //corners are just tiles
                bool diag = texture.HasBlendingTile(dirDiag);
                bool horiz = texture.HasBlendingTile(dirHoriz);
                bool vert = texture.HasBlendingTile(dirVert);
                // If any of the three corner neighbors blends, each blending one contributes its
                // Tiled tile for this position. BlendColor folds them in per pixel in the order
                // diagonal, horizontal, vertical.
                if (diag || horiz || vert)
                {
                    Color[,] centerTile = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Tiled);
                    // The neighbor's tile goes through an AlternateTexture, so its cache entry
                    // carries this texture's surroundings.
                    Color[,] diagTile = diag ? GetBlendedTileTexture(new AlternateTexture(texture, texture.GetNeighbor(dirDiag)), tileX, tileY, BlendingStage.Tiled) : null;
                    Color[,] horizTile = horiz ? GetBlendedTileTexture(new AlternateTexture(texture, texture.GetNeighbor(dirHoriz)), tileX, tileY, BlendingStage.Tiled) : null;
                    Color[,] vertTile = vert ? GetBlendedTileTexture(new AlternateTexture(texture, texture.GetNeighbor(dirVert)), tileX, tileY, BlendingStage.Tiled) : null;
                    result = new Color[blockSize, blockSize];
                    for (int i = 0; i < blockSize; i++)
                    {
                        for (int j = 0; j < blockSize; j++)
                        {
                            List<ColorDirectionPair> colors = new List<ColorDirectionPair>();
                            if (diag)
                            {
                                colors.Add(new ColorDirectionPair(diagTile[i, j], dirDiag));
                            }
                            if (horiz)
                            {
                                colors.Add(new ColorDirectionPair(horizTile[i, j], dirHoriz));
                            }
                            if (vert)
                            {
                                colors.Add(new ColorDirectionPair(vertTile[i, j], dirVert));
                            }

                            // Neighbors that do not blend are left out of the list and add no
                            // weight.
                            result[i, j] = BlendColor(centerTile[i, j], i, j, colors);
                        }
                    }
                } else //no blending
                {
                    result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Tiled);
                }
            }
            else //edge
            {
                Direction8.Direction dir = GetTileNeighborDirection(tileX, tileY);
                // For an edge tile, each pixel becomes the HSV weighted average of the two Tiled
                // tiles, with own weight 1 and neighbor weight GetEnergy. On a left edge this is
                // an even mix at i = 0, falling to weights 1 and 0.125 at i = 7.
                if (texture.HasBlendingTile(dir))
                {
                    Color[,] otherTile = GetBlendedTileTexture(new AlternateTexture(texture, texture.GetNeighbor(dir)), tileX, tileY, BlendingStage.Tiled);
                    Color[,] centerTile = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Tiled);
                    result = new Color[blockSize, blockSize];
                    float energy;
                    for(int i = 0; i < blockSize; i++)
                    {
                        for(int j = 0; j < blockSize; j++)
                        {
                            result[i, j] = BlendColor(centerTile[i, j], otherTile[i, j], i, j, dir, out energy);
                        }
                    }
                } else //no blending
                {
                    result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Tiled);
                }
            }
            
        }
        // In the Overlapped stage, a border tile whose neighbor overrides takes that neighbor's
        // Blended pixels outright where energy passes the thresholds, instead of mixing.
        if (stage == BlendingStage.Overlapped)
        {
            if (TileIsCenter(tileX, tileY))
            {
                result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Base);
            }
            else if (TileIsCorner(tileX, tileY)) //corner
            {
                Direction8.Direction dirDiag = GetTileNeighborDirection(tileX, tileY);
                Direction8.Direction dirHoriz = Direction8.GetComponent(dirDiag, Direction8.Axis.Horizontal);
                Direction8.Direction dirVert = Direction8.GetComponent(dirDiag, Direction8.Axis.Vertical);

                result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Blended); //corners are just tiles
                bool diag = texture.HasOverridingTile(dirDiag);
                bool horiz = texture.HasOverridingTile(dirHoriz);
                bool vert = texture.HasOverridingTile(dirVert);
                if (diag || horiz || vert)
                {
                    Color[,] centerTile = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Blended);
                    Color[,] diagTile = diag ? GetBlendedTileTexture(new AlternateTexture(texture, texture.GetNeighbor(dirDiag)), tileX, tileY, BlendingStage.Blended) : null;
                    Color[,] horizTile = horiz ? GetBlendedTileTexture(new AlternateTexture(texture, texture.GetNeighbor(dirHoriz)), tileX, tileY, BlendingStage.Blended) : null;
                    Color[,] vertTile = vert ? GetBlendedTileTexture(new AlternateTexture(texture, texture.GetNeighbor(dirVert)), tileX, tileY, BlendingStage.Blended) : null;
                    result = new Color[blockSize, blockSize];
                    for (int i = 0; i < blockSize; i++)
                    {
                        for (int j = 0; j < blockSize; j++)
                        {
                            List<ColorDirectionPair> colors = new List<ColorDirectionPair>();
                            if (diag)
                            {
                                colors.Add(new ColorDirectionPair(diagTile[i, j], dirDiag));
                            }
                            if (horiz)
                            {
                                colors.Add(new ColorDirectionPair(horizTile[i, j], dirHoriz));
                            }
                            if (vert)
                            {
                                colors.Add(new ColorDirectionPair(vertTile[i, j], dirVert));
                            }
                            // Puts a neighbor that is overridden by another before it in the list.
                            // OverlapColor applies pairs in order, and a later pair that passes
                            // replaces the earlier result, so the higher-precedence neighbor wins
                            // where both pass.
                            colors.Sort(delegate (ColorDirectionPair a, ColorDirectionPair b)
                            {
                                return texture.GetNeighbor(a.dir).IsOverriddenBy(texture.GetNeighbor(b.dir)) ? - 1 : 1; //comparison method to sort based on precedence
                            });

                                result[i, j] = OverlapColor(centerTile[i, j], i, j, colors);
                        }
                    }
                }
                else //no blending
                {
                    result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Blended);
                }
            }
            else //edge
            {
                Direction8.Direction dir = GetTileNeighborDirection(tileX, tileY);
                if (texture.HasOverridingTile(dir))
                {
                    Color[,] otherTile = GetBlendedTileTexture(new AlternateTexture(texture, texture.GetNeighbor(dir)), tileX, tileY, BlendingStage.Blended);
                    Color[,] centerTile = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Blended);
                    result = new Color[blockSize, blockSize];
                    for (int i = 0; i < blockSize; i++)
                    {
                        for (int j = 0; j < blockSize; j++)
                        {
                            // Each pixel is either this tile's Blended color or the neighbor's,
                            // never a mix.
                            result[i, j] = OverlapColor(centerTile[i, j], otherTile[i, j], i, j, dir);
                        }
                    }
                }
                else //no blending
                {
                    result = GetBlendedTileTexture(texture, tileX, tileY, BlendingStage.Blended);
                }
            }

        }

        // Results are stored even when a branch returned a lower stage's array unchanged, so
        // several keys can hold one array instance.
        cachedTiles[key] = result;
        return result;
    }

    /// <summary>
    /// With numTiles 4, this is true for (0, 0), (0, 3), (3, 0) and (3, 3).
    /// </summary>
    private static bool TileIsCorner(int tileX, int tileY)
    {
        return (tileX == 0 || tileX == numTiles - 1 ) && (tileY == 0 || tileY == numTiles - 1);
    }

    /// <summary>
    /// True for tiles with both indices in 1..numTiles-2. Any tile that is neither center nor
    /// corner is an edge.
    /// </summary>
    private static bool TileIsCenter(int tileX, int tileY)
    {
        return (tileX > 0 && tileX < numTiles - 1 && tileY > 0 && tileY < numTiles - 1);
    }

    /// <summary>
    /// Treats tileX = 0 as the left side and tileY = 0 as the bottom, and gives corners a diagonal.
    /// A center tile would fall through to Up.
    /// </summary>
    private static Direction8.Direction GetTileNeighborDirection(int tileX, int tileY)
    {
        if (tileX == 0 && tileY == 0) return Direction8.Direction.DownLeft;
        if (tileX == 0 && tileY == numTiles - 1) return Direction8.Direction.UpLeft;
        if (tileX == numTiles - 1 && tileY == 0) return Direction8.Direction.DownRight;
        if (tileX == numTiles - 1 && tileY == numTiles - 1) return Direction8.Direction.UpRight;
        if (tileX == 0) return Direction8.Direction.Left;
        if (tileY == 0) return Direction8.Direction.Down;
        if (tileX == numTiles - 1) return Direction8.Direction.Right;
        return Direction8.Direction.Up;
    }

    /// <summary>
    /// Should only be called on edge or corner tiles
    /// </summary>
    private static int GetCenterTileX(int tileX, int tileY)
    {
        // Corners jump to the far center column (0 becomes 2, the last becomes 1). Top and bottom
        // edges keep their column, while left and right edges go to column 2 and 1 respectively.
        // Together with GetCenterTileY, corner (3, 0) maps to (1, 2).
        if(tileX == 0)
        {
            if(tileY == 0 || tileY == numTiles - 1)
            {
                return 2;
            }
        }
        if (tileX == numTiles - 1)
        {
            if (tileY == 0 || tileY == numTiles - 1)
            {
                return 1;
            }
        }
        if(tileY == 0 || tileY == numTiles - 1)
        {
            return tileX;
        }
        if(tileX == 0)
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// Should only be called on edge or corner tiles
    /// </summary>
    private static int GetCenterTileY(int tileX, int tileY)
    {
        // Mirrors GetCenterTileX on rows: corners jump to the far center row, left and right edges
        // keep their row, and bottom and top edges go to row 2 and 1.
        if (tileY == 0)
        {
            if (tileX == 0 || tileX == numTiles - 1)
            {
                return 2;
            }
        }
        if (tileY == numTiles - 1)
        {
            if (tileX == 0 || tileX == numTiles - 1)
            {
                return 1;
            }
        }
        if (tileX == 0 || tileX == numTiles - 1)
        {
            return tileY;
        }
        if (tileY == 0)
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// Gives a corner's edge tile along one axis. Vertical keeps the column; horizontal steps to
    /// column 2 from the left or column 1 from the right. With TilingGetEdgeTileY, corner (3, 3)
    /// yields (1, 3) horizontally and (3, 1) vertically.
    /// </summary>
    private static int TilingGetEdgeTileX(int tileX, int tileY, Direction8.Axis axis)
    {
        if(axis == Direction8.Axis.Vertical)
        {
            return tileX;
        }
        if(tileX == 0)
        {
            return 2;
        }
        return 1;
    }
    private static int TilingGetEdgeTileY(int tileX, int tileY, Direction8.Axis axis)
    {
        if (axis == Direction8.Axis.Horizontal)
        {
            return tileY;
        }
        if (tileY == 0)
        {
            return 2;
        }
        return 1;
    }


    /// <summary>
    /// Should only be called on (corner) tiles with a matching diagonal
    /// </summary>
    /// <returns>True if we should blend with the neighbor aligned with our x-axis, otherwise false</returns>
    private static bool CheckCornerTileDiagonal(int tileX, int tileY, int i, int j)
    {
        // Splits a corner's pixels along a diagonal through the texture's outer corner, and true
        // selects the caller's vertical tile. The literal 7 is blockSize - 1; for the bottom-left
        // corner, pixel (5, 2) has j <= i and so returns true.
        if(tileX == numTiles - 1 && tileY == numTiles - 1)
        {
            return j >= i;
        }
        if (tileX == numTiles - 1 && tileY == 0)
        {
            return i + j <= 7;
        }
        if (tileX == 0 && tileY == numTiles - 1)
        {
            return i + j >= 7;
        }
        //bottomLeft
        return j <= i;
    }

    /// <summary>
    /// Gives a neighbor's weight at pixel (i, j), where i grows rightward and j grows upward. Left
    /// and Down reach 1 at index 0, while Up and Right reach 0.875 at index 7. Diagonals take the
    /// smaller of a circular falloff around the named corner, which is zero beyond radius
    /// blockSize, and the two straight terms. The result is never negative.
    /// </summary>
    private static float GetEnergy(Direction8.Direction dir, int i, int j)
    {
        switch (dir)
        {
            case Direction8.Direction.Up:
                return (float) j / blockSize;
            case Direction8.Direction.Down:
                return (float)(blockSize - j) / blockSize;
            case Direction8.Direction.Right:
                return (float)i / blockSize;
            case Direction8.Direction.Left:
                return (float)(blockSize - i) / blockSize;
            case Direction8.Direction.UpRight:
                // For UpRight at (7, 7), the circle term is (64 - 1 - 1) / 64 = 0.96875 and the
                // straight terms are 0.875, so the result is 0.875. At (4, 4) both give 0.5. At
                // (2, 2), 64 - 36 - 36 is negative and clamps to 0.
                return Mathf.Min((float)Mathf.Max(0,Mathf.Min(sqrBlockSize,sqrBlockSize - ( (blockSize - j) * (blockSize - j) ) - ((blockSize - i) * (blockSize - i)) )) / sqrBlockSize,Mathf.Min( (float)j/blockSize, (float)i/blockSize));
            case Direction8.Direction.UpLeft:
                return Mathf.Min((float)Mathf.Max(0,Mathf.Min(sqrBlockSize,sqrBlockSize - ( (blockSize - j) * (blockSize - j) ) -  ( i * i) )) / (sqrBlockSize), Mathf.Min((float)j / blockSize, (float)(blockSize - i) / blockSize));
            case Direction8.Direction.DownRight:
                return Mathf.Min((float)Mathf.Max(0,Mathf.Min(sqrBlockSize,sqrBlockSize - (j * j) - ( (blockSize - i) * (blockSize - i) ) )) / (sqrBlockSize), Mathf.Min((float)(blockSize - j) / blockSize, (float)i / blockSize));
            case Direction8.Direction.DownLeft:
                return Mathf.Min((float)Mathf.Max(0,Mathf.Min(sqrBlockSize,sqrBlockSize - (j * j) - (i * i))) / (sqrBlockSize), Mathf.Min( (float)(blockSize - j)/ blockSize, (float)(blockSize - i) / blockSize));
            default:
                // Any other direction gets weight 0.
                return 0;
        }
    }

    /// <summary>
    /// Returns a weighted average in HSV, with own weight myEnergy and the neighbor's weight passed
    /// back through energy. Conversions between Color and ColorHSV are implicit, and hue is
    /// averaged as a plain number. With weights 1 and 0.5, each channel is (own + 0.5 × other) /
    /// 1.5. Callers pass myEnergy of at least 1, so the divisor is never zero.
    /// </summary>
    private static Color BlendColor(ColorHSV myColor, ColorHSV otherColor, int i, int j, Direction8.Direction dir, out float energy, float myEnergy = 1)
    {
        energy = GetEnergy(dir, i, j);
        float totalEnergy = energy + myEnergy;
        return new ColorHSV(
            ((myColor.h * myEnergy) + (energy * otherColor.h)) / totalEnergy,
            ((myColor.s * myEnergy) + (energy * otherColor.s)) / totalEnergy,
            ((myColor.v * myEnergy) + (energy * otherColor.v)) / totalEnergy,
            ((myColor.a * myEnergy) + (energy * otherColor.a)) / totalEnergy);
    }
    /// <summary>
    /// The neighbor's color wins when energy passes the threshold for j (horizontal), i (vertical),
    /// or both (otherwise). For example, energy 0.875 on a horizontal axis passes every threshold
    /// except 0.9 at j = 3, while energy 0.5 switches only j = 7 (0.425).
    /// </summary>
    private static Color OverlapColor(ColorHSV myColor, ColorHSV otherColor, int i, int j, Direction8.Direction dir)
    {
        float energy = GetEnergy(dir, i, j);
        Direction8.Axis axis = Direction8.GetAxis(dir);
        if (axis == Direction8.Axis.Horizontal)
        {
            return energy > overlapThresholds[j] ? otherColor : myColor;
        }
        else if (axis == Direction8.Axis.Vertical)
        {
            return energy > overlapThresholds[i] ? otherColor : myColor;
        }
        else
        { //both
            return energy > overlapThresholds[i] && energy > overlapThresholds[j] ? otherColor : myColor;
        }
    }

    /// <summary>
    /// Carries a neighbor's color at one pixel together with the direction used for its weight.
    /// </summary>
    struct ColorDirectionPair
    {
        public Color color;
        public Direction8.Direction dir;
        public ColorDirectionPair(Color color, Direction8.Direction dir)
        {
            this.color = color;
            this.dir = dir;
        }
    }

    /// <summary>
    /// Because myAmount grows by each returned energy, the running result carries all weight
    /// gathered so far. The outcome is the average of the center color (weight 1) and each neighbor
    /// (weight its energy), apart from conversions at each step. An empty list returns myColor.
    /// </summary>
    private static Color BlendColor(Color myColor, int i, int j, List<ColorDirectionPair> pairs)
    {
        float myAmount = 1, energy=0;
        Color result = myColor;
        for(int k = 0; k < pairs.Count; k++)
        {
            result = BlendColor(result, pairs[k].color, i, j, pairs[k].dir, out energy, myAmount);
            myAmount += energy;
        }
        return result;
    }

    private static Color OverlapColor(Color myColor, int i, int j, List<ColorDirectionPair> pairs)
    {
        Color result = myColor;
        for (int k = 0; k < pairs.Count; k++)
        {
            // Each neighbor is tested against the result so far, so a later one that passes
            // replaces earlier ones; an empty list returns myColor.
            result = OverlapColor(result, pairs[k].color, i, j, pairs[k].dir);
        }
        return result;
    }
}
