  /*
   * Holds part of TableManager's state: a frame wait counter, a constant rate, public integer
   * values, the first and last boss fight money entries, and a loaded flag.
   */
  using UnityEngine;
  using LitJson;
  using System.Xml.XPath;
  
  public partial class TableManager {
      private int _waitFrameCount;
      private const int FRAME_RATE = 800;
      public int _minGuildVote;
      public int _lastCharacterGrade;
      public int _lastCharacterJobGrade;
      public int _cntProfitFacility;
      private DesignBossMonsterFightMoney _firstDesignBossMonsterFightMoney;
      private DesignBossMonsterFightMoney _lastDesignBossMonsterFightMoney;
      public bool _isLoaded;
  }
