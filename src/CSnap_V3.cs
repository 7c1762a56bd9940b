/*
 * Classifies one subacute episode record into a version-3 SNAP class. Classify first calls
 * DeriveDataItems, which, depending on fFileFormat, maps DSS codes, turns the four provider flags
 * into sole and multidisciplinary flags, sums FIM scores, picks the dates for the long-term state
 * and derives age. It then validates case type and episode type and sends the record to the
 * handler for its case type. Each handler runs a decision tree that returns a group number or -1,
 * then adds a case-type offset (100 to 500) or substitutes an ungroupable code. The trees share
 * the derived fields and append to the decision path text, and Initialise resets all of this state
 * between records.
 */
using System;

namespace ZalriNex
{
  /// <summary>
  /// Holds the version-3 inputs (case type, maintenance type, the four provider flags and their DSS
  /// codes) and the flags derived from them; the fields it reads but does not declare, such as
  /// fEpisodeType, the FIM scores, RUG-ADL and age, come from CSnap.
  /// </summary>
  public class CSnap_V3 : CSnap
  {
    /// <summary>
    /// Exposes the enum as an int for loading; the setter casts any number into ECaseType_V3
    /// without a range check, so it is stored as is and only checked when Classify validates the
    /// case type.
    /// </summary>
    public int CaseType { get { return (int)fCaseType; } set { fCaseType = (ECaseType_V3)value; } }

    /// <summary>
    /// Same int-to-enum cast as CaseType; the maintenance type is only validated inside the
    /// overnight maintenance tree, for stays that are not long term.
    /// </summary>
    public int MaintenanceType { get { return (int)fMaintenanceType; } set { fMaintenanceType = (EMaintenanceType)value; } }

    /// <summary>
    /// Each of the four provider flags is read by DeriveProviderFlags, which treats 1 as present, 0
    /// as absent, -1 as invalid and the starting value -5 as not supplied.
    /// </summary>
    public int Flag_Medical { get { return fMedical; } set { fMedical = value; } }

    public int Flag_Nursing { get { return fNursing; } set { fNursing = value; } }

    public int Flag_PhysicalTherapy { get { return fPhysicalTherapy; } set { fPhysicalTherapy = value; } }

    public int Flag_PsychosocialTherapy { get { return fPsychosocialTherapy; } set { fPsychosocialTherapy = value; } }

    /// <summary>
    /// Raw DSS codes, read only for the DSS-compatible format, where DeriveDSSCodeSets_V3
    /// translates them into fCaseType and fMaintenanceType.
    /// </summary>
    public int CaseType_DSS { get { return fCaseType_DSS; } set { fCaseType_DSS = value; } }

    public int MaintenanceType_DSS { get { return fMaintenanceType_DSS; } set { fMaintenanceType_DSS = value; } }

    protected ECaseType_V3 fCaseType = ECaseType_V3.Undefined;
    protected EMaintenanceType fMaintenanceType = EMaintenanceType.Undefined;

    /// <summary>
    /// -5 marks a flag that was never loaded; while any flag still holds it and none is -1,
    /// DeriveProviderFlags reports Undefined rather than Invalid. Initialise restores -5 for every
    /// record.
    /// </summary>
    protected int fMedical = -5;
    protected int fNursing = -5;
    protected int fPhysicalTherapy = -5;
    protected int fPsychosocialTherapy = -5;

    protected int fCaseType_DSS = -5;
    protected int fMaintenanceType_DSS = -5;

    /// <summary>
    /// Set only by DeriveProviderFlags and only when the provider flags are Valid; otherwise they
    /// keep the false that Initialise gives them, and the trees that read them validate
    /// fProviderType_Valid first.
    /// </summary>
    protected bool fFlag_SolePractitioner = false;
    protected bool fFlag_MultiDisciplinary = false;

    /// <summary>
    /// When each provider flag is 0 or 1, at most one of the four *Only flags can be true, since
    /// each needs a provider count of exactly 1. TherapiesOnly does not need a single provider:
    /// physical plus psychosocial therapy together also sets it.
    /// </summary>
    protected bool fFlag_MedicalOnly = false;
    protected bool fFlag_NursingOnly = false;
    protected bool fFlag_PhysicalTherapyOnly = false;
    protected bool fFlag_PsychosocialTherapyOnly = false;
    protected bool fFlag_TherapiesOnly = false;

    /// <summary>
    /// Outcome of DeriveProviderFlags; every tree that reads a provider-derived flag first passes
    /// this to validateDataItem and returns -1 when that check fails.
    /// </summary>
    protected EDataItemValid fProviderType_Valid = EDataItemValid.Undefined;

    /// <summary>
    /// Created only by InitialiseColumns for the DSS-compatible format, and read only by
    /// DeriveDSSCodeSets_V3, which DeriveDataItems calls for that same format alone.
    /// </summary>
    protected CCodeSetValueList fCSVM_MaintenanceType_DSS;
    protected CCodeSetValueList fCSVM_CaseType_DSS;

    /// <summary>
    /// Last numeric result of Classify, either an offset group such as 102 or an ungroupable code;
    /// fSnapClass holds the same number with a "3-" prefix.
    /// </summary>
    protected int fSnapValue;

    public CSnap_V3() : base()
    {
      // Native V3 columns are the default until InitialiseColumns picks the layout for the real
      // format; the 90-day threshold matches the "LOS>90 days" label in the psychogeriatric
      // decision path.
      fColumns = CSNAPColumns.kColumnsSnapNative_V3;
      fLengthOfStay_Threshold = 90;
    }

    protected override void InitialiseColumns()
    {
      // Each of the three SNAP formats sets its own column layout and then calls prepareDataItems;
      // the DSS-compatible format also builds the code-set lists used to translate DSS codes.
      switch (fFileFormat)
      {
        case EFileFormat.SnapNative_V3:
          {
            fColumns = CSNAPColumns.kColumnsSnapNative_V3;
            prepareDataItems();
            break;
          }
        case EFileFormat.SnapNative_V3_FimDetail:
          {
            fColumns = CSNAPColumns.kColumnsSnapNative_V3_FimDetail;
            prepareDataItems();
            break;
          }
        case EFileFormat.SnapDSSCompatible_V3:
          {
            fColumns = CSNAPColumns.kColumnsDSSCompatible_V3;
            prepareDataItems();
            // These four lists exist only for this format. DeriveDSSCodeSets_V3 reads the
            // case-type and maintenance-type lists, and because DeriveDataItems calls it only for
            // this format, no other format reaches those reads.
            fCSVM_CaseType_DSS = new CCodeSetValueList(CConstants.kCSCaseType_DSS);
						fCSVM_AssessmentOnly_DSS = new CCodeSetValueList(CConstants.kCSAssessmentOnly_DSS);
						fCSVM_PhaseType_DRS = new CCodeSetValueList(CConstants.kCSPhaseType_DRS);
						fCSVM_MaintenanceType_DSS = new CCodeSetValueList(CConstants.kCSMaintenanceType_DSS);
            break;
          }
        // The extract formats leave fColumns as it was and prepare no data items here.
        case EFileFormat.AROCExtract:
          {
            break;
          }
        case EFileFormat.PCOCExtract:
          {
            break;
          }
      }
    }

    public override void Initialise()
    {
      // Base state is reset first, then every V3 field goes back to its starting value. Without
      // this, a record whose provider flags are not Valid would inherit the previous record's
      // derived flags, because DeriveProviderFlags leaves them untouched in that case.
      Initialise_Base();
      fCaseType = ECaseType_V3.Undefined;
      fNursing = -5;
      fMedical = -5;
      fPhysicalTherapy = -5;
      fPsychosocialTherapy = -5;
      fMaintenanceType = EMaintenanceType.Undefined;

      fMaintenanceType_DSS = -5;
      fCaseType_DSS = -5;

      fFlag_SolePractitioner = false;
      fFlag_MultiDisciplinary = false;

      fFlag_MedicalOnly = false;
      fFlag_NursingOnly = false;
      fFlag_PhysicalTherapyOnly = false;
      fFlag_PsychosocialTherapyOnly = false;
      fFlag_TherapiesOnly = false;

      fProviderType_Valid = EDataItemValid.Undefined;

      // -1 means no classification has been made yet for this record.
      fSnapValue = -1;
    }

    public override bool Classify()
    {
			bool isValid = true;
			int snapValue = -1;
      // Derivation must run before any check: in the DSS format it sets fCaseType itself, and
      // every tree reads derived values such as fFlag_MedicalOnly, fFIM_Motor and the long-term
      // flag.
      DeriveDataItems();

			// Case type is validated first and episode type only if that passes. Either failure
			// gives the shared all-other-subacute ungroupable code, because without both items no
			// case-specific ungroupable code can be chosen.
			isValid = validateDataItem((int)fCaseType, "Case Type");
			if (isValid)
			{
				isValid = validateDataItem((int)fEpisodeType, "Episode Type");
			}

			if (!isValid)
			{
        // Error !
        snapValue = CConstants.kECUngroupable_AllOtherSubacute; // Missing Required Data Item
				fClassifySuccess = false;
      }
			else
			{ // Data is Valid
        // Each handler returns a finished value, either its group plus the case-type offset or an
        // ungroupable code, and clears fClassifySuccess itself on failure. For example, palliative
        // care, overnight, stable phase and RUG-ADL 4 gives group 2, which is returned as 102.
        switch (fCaseType)
        {
          case ECaseType_V3.PalliativeCare:
            {
              snapValue = Classify_PalliativeCare();
              break;
            }
          case ECaseType_V3.Rehabilitation:
            {
              snapValue = Classify_Rehabilitation();
              break;
            }
          case ECaseType_V3.Psychogeriatric:
            {
              snapValue = Classify_Psychogeriatric();
              break;
            }
          case ECaseType_V3.GeriatricEvaluationAndManagement:
            {
              snapValue = Classify_GEM();
              break;
            }
          case ECaseType_V3.Maintenance:
            {
              snapValue = Classify_Maintenance();
              break;
            }
        }
      }

      fSnapValue = snapValue;
      // A result of 102 becomes "3-102"; ungroupable codes get the same prefix, so the caller
      // tells success from failure by the return value and not by this string.
      fSnapClass = "3-" + snapValue.ToString();
      return fClassifySuccess;
    }

    private int Classify_PalliativeCare()
    {
      int snapValue = -1;

      appendDecisionPath("Palliative Care");

      // Overnight episodes use the inpatient tree (groups 1 to 12). Every other episode type,
      // including same day, outpatient and community, uses the ambulatory tree (groups 51 to 72).
      if (fEpisodeType == EEpisodeType.Overnight)
      {
        snapValue = Classify_PalliativeCare_Overnight();
      }
      else
      {
        snapValue = Classify_PalliativeCare_Ambulatory();
      }

      // A sub-tree returns -1 either when a required item fails validation or when no branch
      // assigns a group. The ungroupable code depends only on whether the episode was overnight.
      if (snapValue == -1)
      {
        fClassifySuccess = false;
        if (fEpisodeType == EEpisodeType.Overnight)
        {
          snapValue = CConstants.kECUngroupable_PalliativeCareOvernight;
        }
        else
        {
          snapValue = CConstants.kECUngroupable_AllOtherSubacute;
        }
      }
      else
      {
        // Offset for palliative care: group 7 becomes 107 and ambulatory group 51 becomes 151.
        snapValue += 100;
      }

      return snapValue;
    }

    private int Classify_PalliativeCare_Overnight()
    {
      int group = -1;

      appendDecisionPath(", Overnight");

      // Assessment-only episodes go straight to group 1 without needing phase or RUG-ADL. A flag
      // value that passes validation but is neither 1 nor 0 takes neither branch and leaves -1.
      if (!validateDataItem(fFlag_AssessmentOnly, "Flag Assessment Only"))
        return -1;

      if (fFlag_AssessmentOnly == 1)
      {
        appendDecisionPath(", Assessment Only");
        group = 1;
      }
      else if (fFlag_AssessmentOnly == 0)
      {
        appendDecisionPath(", NOT Assessment Only");
        if (!validateDataItem((int)fPhaseType, "Phase Type"))
          return -1;

        // Each phase splits on RUG-ADL at its own cut-points, and bereavement needs no further
        // data. A phase value outside these five cases assigns no group and leaves -1.
        switch (fPhaseType)
        {
          case EPhaseType.Stable:
            {
              appendDecisionPath(", PT: Stable");
              if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                return -1;

              // There are three bands here: exactly 4 gives group 2, 5 to 17 gives group 3, and
              // the else takes every remaining value as group 4. For example, RUG-ADL 12 returns
              // 3, which the caller turns into 103.
              if (fRUG_ADL == 4)
              {
                appendDecisionPath(", RUG-ADL:4");
                group = 2;
              }
              else if (fRUG_ADL >= 5 && fRUG_ADL <= 17)
              {
                appendDecisionPath(", RUG-ADL:5-17");
                group = 3;
              }
              else
              {
                appendDecisionPath(", RUG-ADL:18");
                group = 4;
              }
              break;
            }
          case EPhaseType.Unstable:
            {
              appendDecisionPath(", PT: Unstable");
              if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                return -1;

              // Unstable phase has only two bands: below 18 gives group 5 and 18 gives group 6.
              if (fRUG_ADL < 18)
              {
                appendDecisionPath(", RUG-ADL<18");
                group = 5;
              }
              else
              {
                appendDecisionPath(", RUG-ADL:18");
                group = 6;
              }
              break;
            }
          case EPhaseType.Deteriorating:
            {
              appendDecisionPath(", PT: Deteriorating");
              if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                return -1;

              if (fRUG_ADL <= 14)
              {
                appendDecisionPath(", RUG-ADL<=14");
                group = 7;
              }
              else
              {
                appendDecisionPath(", RUG-ADL:15-18");
                // Age is required only on the high-dependency deteriorating path. A 52-year-old
                // goes to group 8 and a 53-year-old to group 9, returned as 108 and 109.
                if (!validateDataItem(fAge, "Age"))
                  return -1;

                if (fAge <= 52)
                {
                  appendDecisionPath(", Age<=52");
                  group = 8;
                }
                else
                {
                  appendDecisionPath(", Age>=53");
                  group = 9;
                }
              }
              break;
            }
          case EPhaseType.Terminal:
            {
              appendDecisionPath(", PT: Terminal");
              if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                return -1;

              // Terminal phase: RUG-ADL 16 or less gives group 10, and above that gives group 11.
              if (fRUG_ADL <= 16)
              {
                appendDecisionPath(", RUG-ADL<=16");
                group = 10;
              }
              else
              {
                appendDecisionPath(", RUG-ADL:17-18");
                group = 11;
              }
              break;
            }
          // Bereavement is the only phase that needs no RUG-ADL.
          case EPhaseType.Bereavement:
            {
              appendDecisionPath(", PT: Bereavement");
              group = 12;
              break;
            }
        }
      }


      return group;
    }
    private int Classify_PalliativeCare_Ambulatory()
    {
      int group = -1;
      appendDecisionPath(", Ambulatory");

      // Provider flags must be Valid before any branch is taken, because the first split reads
      // fFlag_MedicalOnly.
      if (!validateDataItem(fProviderType_Valid, "Provider Flags"))
        return -1;

      // A medical-only team is group 51 whatever the phase, so phase type is never required for
      // it.
      if (fFlag_MedicalOnly)
      {
        appendDecisionPath(", Medical Only");
				group = 51;
      }
			else
			{ // Not Medical Only
        appendDecisionPath(", NOT Medical Only");
        if (!validateDataItem((int)fPhaseType, "Phase Type"))
          return -1;

        // Bereavement is split off before the therapies-only test and depends only on age: 45 and
        // over gives 71, and 44 and under gives 72 (171 or 172 after the offset).
        if (fPhaseType == EPhaseType.Bereavement)
				{
          appendDecisionPath(", PT: Bereavement");

          if (!validateDataItem(fAge, "Age"))
            return -1;

          if (fAge >= 45)
					{
            appendDecisionPath(", Age>=45");
						group = 71;
					}
					else
					{ // Aged <= 44
            appendDecisionPath(", Age<=44");
						group = 72;
					}
				}
				else
				{ // Not Bereavement
          appendDecisionPath(", PT: NOT Bereavement");

					// TherapiesOnly is true when physical or psychosocial therapy is present and
					// neither medical nor nursing is. This can cover two providers, which is why
					// it is tested before the multidisciplinary splits below; it gives group 52
					// for every non-bereavement phase.
					if (fFlag_TherapiesOnly)
					{ // 20.2 Is PT or PST & not Medical or Nursing - therapies only
            appendDecisionPath(", Therapies Only");
						group = 52;
					}
					else
					{ // 20.3
            appendDecisionPath(", NOT Therapies Only");

						// By this point medical-only and therapies-only teams have already left.
						// So, with flags of 0 or 1, a team that is not multidisciplinary has
						// nursing as its sole provider, and each phase has one branch for
						// multidisciplinary teams and one for nursing only.
						switch (fPhaseType)
						{
							case EPhaseType.Stable:
							{
                appendDecisionPath(", PT: Stable");
                if (fFlag_MultiDisciplinary)
								{
                  appendDecisionPath(", Multidiscplinary");
									group = 53;
								}
								else
								{ // 1 SNAPs - one of N or Med or PT or PST

                  // The nursing-only test guards the only sole-provider branch left. A combination
                  // that fails it assigns no group and the caller marks the record ungroupable.
                  if (fFlag_NursingOnly)
									{
                    appendDecisionPath(", Nursing Only");
                    if (!validateDataItem(fPCPSS, "PCPSS"))
                      return -1;

                    // For nursing-only stable episodes, PCPSS 7 or more gives group 57 without
                    // needing RUG-ADL. Otherwise RUG-ADL 4 splits by age at 67 (54 or 55), and any
                    // other RUG-ADL gives 56.
                    if (fPCPSS <= 6)
										{
                      appendDecisionPath(", PCPSS<=6");
                      if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                        return -1;

                      if (fRUG_ADL == 4)
											{
                        appendDecisionPath(", RUG-ADL:4");
                        if (!validateDataItem(fAge, "Age"))
                          return -1;

                        if (fAge >= 67)
												{
                          appendDecisionPath(", Age>=67");
													group = 54;
												}
												else
												{
                          appendDecisionPath(", Age<=66");
													group = 55;
												}
											}
											else
											{ // RUG-ADL 5-16
                        appendDecisionPath(", RUG-ADL:5-16");
                        group = 56;
											}
										}
										else
										{ // PCPSS >= 7
                      appendDecisionPath(", PCPSS>=7");
                      group = 57;
										}
									}
								}
								break;
							}
							case EPhaseType.Unstable:
							{
                appendDecisionPath(", PT: Unstable");
                // RUG-ADL is validated before the team split in the unstable phase because both
                // team branches read it.
                if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                  return -1;

                // Multidisciplinary unstable: RUG-ADL 4 splits on PCPSS at 7 (58 or 59), and
                // higher RUG-ADL gives 60.
                if (fFlag_MultiDisciplinary)
								{
                  appendDecisionPath(", Multidiscplinary");
                  if (fRUG_ADL == 4)
									{
                    appendDecisionPath(", RUG-ADL:4");
                    if (!validateDataItem(fPCPSS, "PCPSS"))
                      return -1;

                    if (fPCPSS <= 7)
										{
                      appendDecisionPath(", PCPSS<=7");
											group = 58;
										}
										else
										{
                      appendDecisionPath(", PCPSS>=8");
                      group = 59;
										}
									}
									else
									{ // RUG-ADL 5-18
                    appendDecisionPath(", RUG-ADL:5-18");
                    group = 60;
									}
								}
								else
								{ // 1 SNAPs - one of N or Med or PT or PST
                  if (fFlag_NursingOnly)
									{
                    appendDecisionPath(", Nursing Only");
                    // Nursing only, unstable: RUG-ADL 14 or less splits on age at 60. For example,
                    // RUG-ADL 10 at age 59 gives group 62, returned as 162, and RUG-ADL 15 or more
                    // gives 63.
                    if (fRUG_ADL <= 14)
										{
                      appendDecisionPath(", RUG-ADL<=14");
                      if (!validateDataItem(fAge, "Age"))
                        return -1;

                      if (fAge >= 60)
											{
                        appendDecisionPath(", Age>=60");
												group = 61;
											}
											else
											{
                        appendDecisionPath(", Age<=59");
                        group = 62;
                      }
										}
										else
										{
                      appendDecisionPath(", RUG-ADL:15-18");
                      group = 63;
                    }
                  }
								}
								break;
							}
							case EPhaseType.Deteriorating:
							{
                appendDecisionPath(", PT: Deteriorating");
                // Multidisciplinary deteriorating: PCPSS 6 or less gives 64 without needing
                // RUG-ADL. Otherwise RUG-ADL 10 or less gives 65 and higher gives 66.
                if (fFlag_MultiDisciplinary)
								{
                  appendDecisionPath(", Multidiscplinary");
                  if (!validateDataItem(fPCPSS, "PCPSS"))
                    return -1;

                  if (fPCPSS <= 6)
									{
                    appendDecisionPath(", PCPSS<=6");
                    group = 64;
                  }
                  else
									{
                    appendDecisionPath(", PCPSS>=7");
                    if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                      return -1;

                    if (fRUG_ADL <= 10)
										{
                      appendDecisionPath(", RUG-ADL<=10");
                      group = 65;
                    }
                    else
										{
                      appendDecisionPath(", RUG-ADL:11-18");
                      group = 66;
                    }
                  }
                }
                else
								{ // 1 SNAPs - one of N or Med or PT or PST
                  // Nursing only, deteriorating: RUG-ADL exactly 4 gives 67 and anything else
                  // gives 68.
                  if (fFlag_NursingOnly)
									{
                    appendDecisionPath(", Nursing Only");
                    if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                      return -1;

                    if (fRUG_ADL == 4)
										{
                      appendDecisionPath(", RUG-ADL:4");
                      group = 67;
                    }
                    else
										{
                      appendDecisionPath(", RUG-ADL:5-18");
                      group = 68;
                    }
                  }
                }
                break;
							}
							case EPhaseType.Terminal:
							{
                appendDecisionPath(", PT: Terminal");
                // Terminal phase needs no scores: multidisciplinary gives 69 and nursing only
                // gives 70.
                if (fFlag_MultiDisciplinary)
								{
                  appendDecisionPath(", Multidiscplinary");
									group = 69;
								}
								else
								{ // 1 SNAPs - one of N or Med or PT or PST
                  if (fFlag_NursingOnly)
									{
                    appendDecisionPath(", Nursing Only");
                    group = 70;
                  }
                }
                break;
              }
						}
					}
				}
			}

      return group;
    }
    private int Classify_Rehabilitation()
    {
      int snapValue = -1;

      appendDecisionPath("Rehabilitation");

      // Only overnight episodes use the FIM-based inpatient tree. Same-day, outpatient and
      // community episodes share Classify_Rehabilitation_AllAmbulatory, which splits them itself.
      if (fEpisodeType == EEpisodeType.Overnight)
      {
        snapValue = Classify_Rehabilitation_Overnight();
      }
      else
      {
        snapValue = Classify_Rehabilitation_AllAmbulatory();
      }

      // Failure handling mirrors the palliative handler, with the rehabilitation overnight code
      // for overnight episodes.
      if (snapValue == -1)
			{
        fClassifySuccess = false;

        if (fEpisodeType == EEpisodeType.Overnight)
        {
          snapValue = CConstants.kECUngroupable_RehabilitationOvernight;
        }
        else
        {
          snapValue = CConstants.kECUngroupable_AllOtherSubacute;
        }
      }
      else
      {
        // Offset for rehabilitation: for example, overnight group 14 becomes 214 and ambulatory
        // group 57 becomes 257.
        snapValue += 200;
      }

      return snapValue;
    }

    private int Classify_Rehabilitation_Overnight()
    {
      int group = -1;

      appendDecisionPath(", Overnight");

      if (!validateDataItem(fFlag_AssessmentOnly, "Flag Assessment Only"))
        return -1;

      if (fFlag_AssessmentOnly == 1)
      {
        appendDecisionPath(", Assessment Only");
        group = 1;
      }
      else if (fFlag_AssessmentOnly == 0)
      {
        appendDecisionPath(", NOT Assessment Only");

        // FIM Motor, the impairment code and its group must all be valid before any split, even on
        // branches that later read only some of them.
        if (!validateDataItem(fFIM_Motor, "FIM Motor"))
          return -1;

        if (!validateDataItem(fImpairmentCode, "Impairment Code"))
          return -1;

        if (!validateDataItem((int)fImpairmentCodeGroup, "Impairment Code Group"))
          return -1;

        // A motor score of exactly 13 is split only by impairment group: the four listed groups
        // give 2 and every other group gives 3. Thirteen motor items each scoring 1 would sum to
        // 13 in DeriveFIM_FromItems_V3.
        if (fFIM_Motor == 13)
        {
          appendDecisionPath(", FIM Motor:13");

          if (fImpairmentCodeGroup == EImpairmentCodeGroup.BrainDysfunction ||
              fImpairmentCodeGroup == EImpairmentCodeGroup.Neurological ||
              fImpairmentCodeGroup == EImpairmentCodeGroup.SpinalCordDysfunction ||
              fImpairmentCodeGroup == EImpairmentCodeGroup.MajorMultipleTrauma)
          {
            appendDecisionPath(", IC:BrainDysfunction,Neurological,SpinalCordDysfunction,MajorMultipleTrauma");
            group = 2;
          }
          else
          {
            appendDecisionPath(", IC:AllOtherImpariments");
            group = 3;
          }
        }
        else
        {
          appendDecisionPath(", FIM Motor>13");

          // Each impairment group applies its own motor cut-points, and some add a cognition or
          // age split. Cognition and age are validated only where a branch reads them, and groups
          // without a case of their own fall to default.
          switch (fImpairmentCodeGroup)
          {
            case EImpairmentCodeGroup.Stroke:
              {
                appendDecisionPath(", IC:Stroke");
                // For a stroke with motor 50 and cognition 15, the 47 to 62 band applies,
                // cognition below 16 gives group 7, and the result is 207.
                if (fFIM_Motor >= 63)
                {
                  appendDecisionPath(", FIM Motor>=63");
                  if (!validateDataItem(fFIM_Cognition, "FIM Cognition"))
                    return -1;

                  if (fFIM_Cognition >= 20)
                  {
                    appendDecisionPath(", FIM Cognition>=20");
                    group = 4;
                  }
                  else
                  {
                    appendDecisionPath(", FIM Cognition:5-19");
                    group = 5;
                  }
                }
                else if (fFIM_Motor >= 47 && fFIM_Motor <= 62)
                {
                  appendDecisionPath(", FIM Motor:47-62");
                  if (!validateDataItem(fFIM_Cognition, "FIM Cognition"))
                    return -1;

                  if (fFIM_Cognition >= 16)
                  {
                    appendDecisionPath(", FIM Cognition>=16");
                    group = 6;
                  }
                  else
                  {
                    appendDecisionPath(", FIM Cognition:5-15");
                    group = 7;
                  }
                }
                else if (fFIM_Motor <= 46)
                { 
                  appendDecisionPath(", FIM Motor<=46");
                  if (!validateDataItem(fAge, "Age"))
                    return -1;

                  if (fAge >= 75)
                  {
                    appendDecisionPath(", Age>=75");
                    group = 8;
                  }
                  else
                  {
                    appendDecisionPath(", Age<=74");
                    group = 9;
                  }
                }
                break;
              }
            case EImpairmentCodeGroup.BrainDysfunction:
              {
                appendDecisionPath(", IC:BrainDysfunction");
                // Brain dysfunction uses four cognition bands (32, 24, 20 cut-points) only when
                // motor is 56 or more; lower motor scores split once at 24 into groups 14 and 15.
                if (fFIM_Motor >= 56)
                {
                  appendDecisionPath(", FIM Motor>=56");
                  if (!validateDataItem(fFIM_Cognition, "FIM Cognition"))
                    return -1;

                  if (fFIM_Cognition >= 32)
                  {
                    appendDecisionPath(", FIM Cognition>=32");
                    group = 10;
                  }
                  else if (fFIM_Cognition >= 24 && fFIM_Cognition <= 31)
                  {
                    appendDecisionPath(", FIM Cognition:24-31");
                    group = 11;
                  }
                  else if (fFIM_Cognition >= 20 && fFIM_Cognition <= 23)
                  {
                    appendDecisionPath(", FIM Cognition:20-23");
                    group = 12;
                  }
                  else
                  {
                    appendDecisionPath(", FIM Cognition:5-19");
                    group = 13;
                  }
                }
                else if (fFIM_Motor >= 24 && fFIM_Motor <= 55)
                {
                  appendDecisionPath(", FIM Motor:24-55");
                  group = 14;
                }
                else
                {
                  appendDecisionPath(", FIM Motor:14-23");
                  group = 15;
                }
                break;
              }
            case EImpairmentCodeGroup.Neurological:
              {
                appendDecisionPath(", IC:Neurological");
                if (fFIM_Motor >= 63)
                {
                  appendDecisionPath(", FIM Motor>=63");
                  group = 16;
                }
                else if (fFIM_Motor >= 49 && fFIM_Motor <= 62)
                {
                  appendDecisionPath(", FIM Motor:49-62");
                  group = 17;
                }
                else if (fFIM_Motor >= 18 && fFIM_Motor <= 48)
                {
                  appendDecisionPath(", FIM Motor:18-48");
                  group = 18;
                }
                else
                {
                  appendDecisionPath(", FIM Motor:14-17");
                  group = 19;
                }
                break;
              }
            case EImpairmentCodeGroup.SpinalCordDysfunction:
              {
                appendDecisionPath(", IC:SpinalCordDysfunction");
                // Spinal cord dysfunction reads age only in the lowest motor band: 33 and over
                // gives 22, and younger gives 23.
                if (fFIM_Motor >= 81)
                {
                  appendDecisionPath(", FIM Motor>=81");
                  group = 20;
                }
                else if (fFIM_Motor >= 47 && fFIM_Motor <= 80)
                {
                  appendDecisionPath(", FIM Motor:47-80");
                  group = 21;
                }
                else
                {
                  appendDecisionPath(", FIM Motor:14-46");
                  if (!validateDataItem(fAge, "Age"))
                    return -1;

                  if (fAge >= 33)
                  {
                    appendDecisionPath(", Age>=33");
                    group = 22;
                  }
                  else
                  {
                    appendDecisionPath(", Age<=32");
                    group = 23;
                  }
                }
                break;
              }
            case EImpairmentCodeGroup.Amputation:
              {
                appendDecisionPath(", IC:Impairment");
                if (fFIM_Motor >= 72)
                {
                  appendDecisionPath(", FIM Motor>=72");
                  group = 24;
                }
                else
                {
                  appendDecisionPath(", FIM Motor:14-71");
                  group = 25;
                }
                break;
              }
            case EImpairmentCodeGroup.PainSyndromes:
              {
                appendDecisionPath(", IC:PainSydromes");
                group = 26;
                break;
              }
            case EImpairmentCodeGroup.OrthopaedicConditions_Fractures:
              {
                appendDecisionPath(", IC:OrthopaedicConditions/Fractures");
                // Fractures add a cognition split at 19 in the lowest motor band (29 or 30); those
                // two leaves append no decision-path text.
                if (fFIM_Motor >= 58)
                {
                  appendDecisionPath(", FIM Motor>=58");
                  group = 27;
                }
                else if (fFIM_Motor >= 48 && fFIM_Motor <= 57)
                {
                  appendDecisionPath(", FIM Motor:48-57");
                  group = 28;
                }
                else
                {
                  appendDecisionPath(", FIM Motor:14-47");
                  if (!validateDataItem(fFIM_Cognition, "FIM Cognition"))
                    return -1;

                  if (fFIM_Cognition >= 19)
                  {
                    group = 29;
                  }
                  else
                  {
                    group = 30;
                  }
                }

                break;
              }
            case EImpairmentCodeGroup.OrthopaedicConditions_Replacement:
              {
                appendDecisionPath(", IC:OtherpaedicConditions/Replacement");
                if (fFIM_Motor >= 72)
                {
                  appendDecisionPath(", FIM Motor>=72");
                  group = 31;
                }
                else if (fFIM_Motor >= 49 && fFIM_Motor <= 71)
                {
                  appendDecisionPath(", FIM Motor:49-71");
                  group = 32;
                }
                else
                {
                  appendDecisionPath(", FIM Motor:14-48");
                  group = 33;
                }
                break;
              }
            case EImpairmentCodeGroup.OrthopaedicConditions_AllOther:
              {
                appendDecisionPath(", IC:OtherpaedicConditions/AllOther");
                if (fFIM_Motor >= 68)
                {
                  appendDecisionPath(", FIM Motor>=68");
                  group = 34;
                }
                else if (fFIM_Motor >= 53 && fFIM_Motor <= 67)
                {
                  appendDecisionPath(", FIM Motor:53-67");
                  group = 35;
                }
                else
                {
                  appendDecisionPath(", FIM Motor:14-52");
                  group = 36;
                }
                break;
              }
            case EImpairmentCodeGroup.Cardiac:
              {
                appendDecisionPath(", IC:Cardiac");
                group = 37;
                break;
              }
            case EImpairmentCodeGroup.MajorMultipleTrauma:
              {
                appendDecisionPath(", IC:MajorMultipleTrauma");
                if (!validateDataItem(fFIM_Cognition, "FIM Cognition"))
                  return -1;

                if (fFIM_Total >= 101)
                {
                  appendDecisionPath(", FIM Total>101");
                  group = 38;
                }
                else if (fFIM_Total >= 74 && fFIM_Total <= 100)
                {
                  appendDecisionPath(", FIM Total:74-100");
                  group = 39;
                }
                else if (fFIM_Total >= 44 && fFIM_Total <= 73)
                {
                  appendDecisionPath(", FIM Total:44-73");
                  group = 40;
                }
                else
                {
                  appendDecisionPath(", FIM Total:19-43");
                  group = 41;
                }
                break;
              }
            case EImpairmentCodeGroup.Burns:
              {
                appendDecisionPath(", IC:Burns");
                group = 39;
                break;
              }
            // Any impairment group without its own case, such as Pulmonary or Developmental
            // Disabilities, uses these four motor bands, giving groups 42 to 45.
            default:
              {
                appendDecisionPath(", IC:AllOther");
                if (fFIM_Motor >= 67)
                {
                  appendDecisionPath(", FIM Motor>=67");
                  group = 42;
                }
                else if (fFIM_Motor >= 53 && fFIM_Motor <= 66)
                {
                  appendDecisionPath(", FIM Motor:53-66");
                  group = 43;
                }
                else if (fFIM_Motor >= 25 && fFIM_Motor <= 52)
                {
                  appendDecisionPath(", FIM Motor:25-52");
                  group = 44;
                }
                else
                {
                  appendDecisionPath(", FIM Motor:14-24");
                  group = 45;
                }

                break;
              }
          }
        }
      }

      return group;
    }

    private int Classify_Rehabilitation_AllAmbulatory()
    {
      int group = -1;

      // Same-day episodes are split only by impairment group and need neither the assessment flag
      // nor the provider flags. The three tiers are groups 51, 52 and 53, which become 251 to 253.
      if (fEpisodeType == EEpisodeType.SameDay)
      {
        appendDecisionPath(", Same Day");
        
        if (!validateDataItem(fImpairmentCode, "Impairment Code"))
          return -1;

        if (!validateDataItem((int)fImpairmentCodeGroup, "Impairment Code Group"))
          return -1;

        if (fImpairmentCodeGroup == EImpairmentCodeGroup.BrainDysfunction ||
            fImpairmentCodeGroup == EImpairmentCodeGroup.MajorMultipleTrauma ||
            fImpairmentCodeGroup == EImpairmentCodeGroup.Pulmonary)
        {
          appendDecisionPath(", IC:BrainDysfunction,MajorMultipleTrauma,Pulmonary");
          group = 51;
        }
        else if (fImpairmentCodeGroup == EImpairmentCodeGroup.Burns ||
                 fImpairmentCodeGroup == EImpairmentCodeGroup.Cardiac ||
                 fImpairmentCodeGroup == EImpairmentCodeGroup.PainSyndromes ||
                 fImpairmentCodeGroup == EImpairmentCodeGroup.SpinalCordDysfunction ||
                 fImpairmentCodeGroup == EImpairmentCodeGroup.Neurological)
        {
          appendDecisionPath(", IC:Burns,Cardiac,Pain,Spine,Neurological");
          group = 52;
				}
				else
				{ // 16.3 All before & 15.5, 17.2-4 & 17.6 and Not Major trama, Pulmonary, 15.5, Cardiac, Pain, SpinalCord etc etc
          appendDecisionPath(", IC:AllOtherImpairments");
          group = 53;
				}
			}
			else
			{ // 	Not Same Day
        // Outpatient and community episodes take identical branches, and both need the assessment
        // flag and Valid provider flags before any split.
        appendDecisionPath(", (Outpatient or Community)");

        if (!validateDataItem(fFlag_AssessmentOnly, "Flag Assessment Only"))
          return -1;

        if (!validateDataItem(fProviderType_Valid, "Provider Flags"))
          return -1;

        // Here any assessment value other than 1 takes the not-assessment branch. Assessment-only
        // episodes split only on a medical-only team, giving 54 or 55.
        if (fFlag_AssessmentOnly == 1)
				{ // Same for outpatient or community - based on existence of 1 or more of N or Med or PT or PST atts
          appendDecisionPath(", Assessment Only");
          if (fFlag_MedicalOnly)
					{
            appendDecisionPath(", Medical Only");
            group = 54;
					}
					else
					{
            appendDecisionPath(", NOT Medical Only");
            group = 55;
          }
				}
				else
				{ // Not Assessment
          appendDecisionPath(", NOT Assessment Only");

					// A medical-only team gives 56 without needing the impairment code.
					if (fFlag_MedicalOnly)
					{ // Same for outpatient or community - based on existence of 1 or more of N or Med or PT or PST atts
            appendDecisionPath(", Medical Only");
            group = 56;
					}
					else
					{ // Not Medical - 1 or more of N or Med or PT or PST atts
            appendDecisionPath(", NOT Medical Only");

            if (!validateDataItem(fImpairmentCode, "Impairment Code"))
              return -1;

            if (!validateDataItem((int)fImpairmentCodeGroup, "Impairment Code Group"))
              return -1;

            // Amputation, brain dysfunction or trauma, and spinal cord each end in one group (57,
            // 58, 59). Stroke or developmental disabilities, and all remaining groups, split on
            // team size, then on FIM Motor at 80 for multidisciplinary teams.
            if (fImpairmentCodeGroup == EImpairmentCodeGroup.Amputation)
						{
              appendDecisionPath(", IC:Amputation");
              group = 57;
            }
            else if (fImpairmentCodeGroup == EImpairmentCodeGroup.BrainDysfunction ||
                     fImpairmentCodeGroup == EImpairmentCodeGroup.MajorMultipleTrauma)
            {
              appendDecisionPath(", IC:BrainDysfunction,MajorMultipleTrauma");
              group = 58;
						}
						else if (fImpairmentCodeGroup == EImpairmentCodeGroup.SpinalCordDysfunction)
						{
              appendDecisionPath(", IC:SpinalCordDysfunction");
              group = 59;
						}
						else if (fImpairmentCodeGroup == EImpairmentCodeGroup.Stroke ||
									   fImpairmentCodeGroup == EImpairmentCodeGroup.DevelopmentalDisabilities)
						{ // Same for outpatient or community 11.1-2 - Stroke, 16.2 - Developmental Disabilities & 1 or more of Med or PT or PST atts   - if one of N or Med or PT or PST then ...
              appendDecisionPath(", IC:Stroke,DevelopmentalDisabiliies");

							// A team that is not multidisciplinary gives 60 here (63 in the
							// remainder branch) without needing FIM.
							if (!fFlag_MultiDisciplinary)
							{
                appendDecisionPath(", NOT Multidisciplinary");
                group = 60;
							}
							else
							{ // Not 1 SNAPs - one of N or Med or PT or PST , therefore 2 or more of N & Med & PT & PST

                appendDecisionPath(", Multidisciplinary");
                if (!validateDataItem(fFIM_Motor, "FIM Motor"))
                  return -1;

                // A multidisciplinary stroke episode with motor 80 gives 61, returned as 261, and
                // with motor 81 it gives 62, returned as 262.
                if (fFIM_Motor <= 80)
								{
                  appendDecisionPath(", FIM Motor<=80");
                  group = 61;
								}
								else
								{
                  appendDecisionPath(", FIM Motor>=81");
                  group = 62;
								}
							}
						}
						else
						{ // One of the 132 remainder imparments - Same for outpatient or community - 1 or more of N or Med or PT or PST atts   - if 1 SNAPs - one of N or Med or PT or PST then ...
							if (!fFlag_MultiDisciplinary)
							{
                appendDecisionPath(", NOT Multidisciplinary");
                group = 63;
              }
              else
							{ // Multi Disc - not one of N or Med or PT or PST, 2 or more
                appendDecisionPath(", Multidisciplinary");
                if (!validateDataItem(fFIM_Motor, "FIM Motor"))
                  return -1;

                if (fFIM_Motor <= 80)
                {
                  appendDecisionPath(", FIM Motor<=80");
                  group = 64;
                }
                else
                {
                  appendDecisionPath(", FIM Motor>=81");
                  group = 65;
                }
              }
						}
					}
				}
			}

      return group;
    }

    private int Classify_Psychogeriatric()
    {
      int snapValue = -1;

      appendDecisionPath("Psychogeriatric");
      // One tree serves all episode types: overnight groups are 1 to 7 and ambulatory groups 51 to
      // 57, which become 301 to 357 after the offset.
      snapValue = Classify_Psychogeriatric_All();

      if (snapValue == -1)
      {
        fClassifySuccess = false;

        if (fEpisodeType == EEpisodeType.Overnight)
        {
          snapValue = CConstants.kECUngroupable_PsychogeriatricOvernight;
        }
        else
        {
          snapValue = CConstants.kECUngroupable_AllOtherSubacute;
        }
      }
      else
      {
        snapValue += 300;
      }

      return snapValue;
    }

    private int Classify_Psychogeriatric_All()
    {
      int group = -1;

      if (!validateDataItem(fFlag_AssessmentOnly, "Assessment Only Flag"))
        return -1;

      // Assessment-only episodes split by episode type alone. An episode type outside the four
      // named assigns no group and leaves -1.
      if (fFlag_AssessmentOnly == 1)
      {
        appendDecisionPath(", Assessment Only");
        if (fEpisodeType == EEpisodeType.Overnight)
        {
          appendDecisionPath(", Overnight");
          group = 1;
        }
        else if (fEpisodeType == EEpisodeType.SameDay ||
                 fEpisodeType == EEpisodeType.Outpatient)
        {
          appendDecisionPath(", (SameDay or Outpatient)");
          group = 51;
        }
        else if (fEpisodeType == EEpisodeType.Community)
        {
          appendDecisionPath(", Commmunity");
          group = 52;
        }
      }
      else
      {
        appendDecisionPath(", NOT Assessment Only");
        if (fEpisodeType == EEpisodeType.Overnight)
        {
          // Long-term stays go to group 7 before any HoNOS score is needed. The path text labels
          // the cut as more than 90 days, the threshold set in the constructor.
          if (!validateDataItem(fLengthOfStay, "Length of Stay"))
            return -1;

          if (fFlag_LongTerm)
          {
            appendDecisionPath(", Long Term (LOS>90 days)");
            group = 7;
          }
          else
          {
            appendDecisionPath(", NOT Long Term");
            if (!validateDataItem(fHoNOS_OveractiveBehaviour, "HoNOS Overactive Behaviour"))
              return -1;

            // HoNOS overactive behaviour 3 or 4 gives 2. Values 1 or 2 split on HoNOS ADL (4 gives
            // 3, others give 4), and 0 splits on HoNOS total at 18 (5 or 6). For example,
            // behaviour 0 with total 17 gives 6, returned as 306, and any other behaviour value
            // leaves -1.
            if (fHoNOS_OveractiveBehaviour == 3 || fHoNOS_OveractiveBehaviour == 4)
            {
              appendDecisionPath(", HoNOS OveractiveBehaviour:3-4");
              group = 2;
            }
            else if (fHoNOS_OveractiveBehaviour >= 1 && fHoNOS_OveractiveBehaviour <= 2)
            {
              appendDecisionPath(", HoNOS OveractiveBehaviour:1-2");
              if (!validateDataItem(fHoNOS_ADL, "HoNOS ADL"))
                return -1;

              if (fHoNOS_ADL == 4)
              {
                appendDecisionPath(", HoNOS ADL:4");
                group = 3;
              }
              else
              {
                appendDecisionPath(", HoNOS ADL:0-3");
                group = 4;
              }
            }
            else if (fHoNOS_OveractiveBehaviour == 0)
            {
              appendDecisionPath(", HoNOS OveractiveBehaviour:0");
              if (!validateDataItem(fHoNOS_Total, "HoNOS Total"))
                return -1;

              if (fHoNOS_Total >= 18)
              {
                appendDecisionPath(", HoNOS Total>=18");
                group = 5;
              }
              else
              {
                appendDecisionPath(", HoNOS Total<=17");
                group = 6;
              }
            }
          }
        }
        else
        { // Ambulatory
          appendDecisionPath(", All Ambulatory");

          if (!validateDataItem((int)fFocusOfCare, "Focus of Care"))
            return -1;

          // An acute focus of care gives 53 with no HoNOS needed. Other episodes split on HoNOS
          // total at 8 and 13, and above 13 overactive behaviour 0 or 1 is separated from the
          // rest.
          if (fFocusOfCare == EFocusOfCare.Acute)
          {
            appendDecisionPath(", FocusOfCare: Acute");
            group = 53;
          }
          else
          {
            appendDecisionPath(", FocusOfCare: Not Acute");
            if (!validateDataItem(fHoNOS_Total, "HoNOS Total"))
              return -1;

            // For example, total 14 with overactive behaviour 2 passes both earlier bands and
            // gives 57, returned as 357.
            if (fHoNOS_Total <= 8)
            {
              appendDecisionPath(", HoNOS Total<=8");
              group = 54;
            }
            else if (fHoNOS_Total >= 9 && fHoNOS_Total <= 13)
            {
              appendDecisionPath(", HoNOS Total:9-13");
              group = 55;
            }
            else
            {
              appendDecisionPath(", HoNOS Total>=14");
              if (!validateDataItem(fHoNOS_OveractiveBehaviour, "HoNOS OveractiveBehaviour"))
                return -1;

              if (fHoNOS_OveractiveBehaviour == 0 || fHoNOS_OveractiveBehaviour == 1)
              {
                appendDecisionPath(", HoNOS OveractiveBehaviour:0-1");
                group = 56;
              }
              else
              {
                appendDecisionPath(", HoNOS OveractiveBehaviour:2-4");
                group = 57;
              }
            }
          }
        }
      }

      return group;
    }

    private int Classify_GEM()
    {
      int snapValue = -1;

      appendDecisionPath("GEM");
      // As with psychogeriatric, one tree covers every episode type, and the ungroupable code
      // again depends only on overnight or not.
      snapValue = Classify_GEM_All();

      if (snapValue == -1)
      {
        fClassifySuccess = false;

        if (fEpisodeType == EEpisodeType.Overnight)
        {
          snapValue = CConstants.kECUngroupable_GEMOvernight;
        }
        else
        {
          snapValue = CConstants.kECUngroupable_AllOtherSubacute;
        }
      }
      else
      {
        snapValue += 400;
      }

      return snapValue;
    }

    private int Classify_GEM_All()
    {
      int group = -1;

      if (!validateDataItem(fFlag_AssessmentOnly, "Assessment Only Flag"))
        return -1;

      // Assessment only: overnight gives 1 and same day gives 51. Outpatient and community depend
      // on a medical-only team (52 or 53), so provider flags are validated only on that
      // sub-branch.
      if (fFlag_AssessmentOnly == 1)
      {
        appendDecisionPath(", Assessment Only");
        if (fEpisodeType == EEpisodeType.Overnight)
        { // Overnight
          appendDecisionPath(", Overnight");
          group = 1;
        }
        else if (fEpisodeType == EEpisodeType.SameDay)
        { // Same Day
          appendDecisionPath(", SameDay");
          group = 51;
        }
        else
        { // Outpatient or Community
          appendDecisionPath(", (Outpatient or Community)");
          if (!validateDataItem(fProviderType_Valid, "Provider Type Flags"))
            return -1;

          if (fFlag_MedicalOnly)
          {
            appendDecisionPath(", Medical Only");
            group = 52;
          }
          else
          {
            appendDecisionPath(", NOT Medical Only");
            group = 53;
          }
        }
      }
      else
      {
        appendDecisionPath(", NOT Assessment Only");
        if (fEpisodeType == EEpisodeType.Overnight)
        {
          appendDecisionPath(", Overnight");
          if (!validateDataItem(fFIM_Motor, "FIM Motor"))
            return -1;

          if (!validateDataItem(fFIM_Cognition, "FIM Cognition"))
            return -1;

          // Overnight episodes need both FIM subscales. Cognition 15 or less splits motor at 43/44
          // and then age at 84, while higher cognition uses motor bands at 50 and 77. For example,
          // cognition 20 and motor 60 give 6, returned as 406, and a motor score below 13 assigns
          // nothing and leaves -1.
          if (fFIM_Cognition <= 15)
          {
            appendDecisionPath(", FIM Cognition<=15");
            if (fFIM_Motor >= 13 && fFIM_Motor <= 43)
            {
              appendDecisionPath(", FIM Motor:13-43");
              group = 2;
            }
            else if (fFIM_Motor >= 44)
            {
              appendDecisionPath(", FIM Motor>=44");
              if (!validateDataItem(fAge, "Age"))
                return -1;

              if (fAge >= 84)
              {
                appendDecisionPath(", Age>=84");
                group = 3;
              }
              else
              {
                appendDecisionPath(", Age<=83");
                group = 4;
              }
            }
          }
          else
          {
            appendDecisionPath(", FIM Cognition:16-35");
            if (fFIM_Motor >= 13 && fFIM_Motor <= 50)
            {
              appendDecisionPath(", FIM Motor:13-50");
              group = 5;
            }
            else if (fFIM_Motor >= 51 && fFIM_Motor <= 77)
            {
              appendDecisionPath(", FIM Motor:51-77");
              group = 6;
            }
            else
            {
              appendDecisionPath(", FIM Motor>=78");
              group = 7;
            }
          }
        }
        else if (fEpisodeType == EEpisodeType.SameDay)
        { // Same Day
          appendDecisionPath(", Same Day");
          group = 54;
        }
        else
        { // Outpatient or Community
          // Outpatient and community: motor 40 or less gives 55 and 41 to 56 gives 56. Only from
          // 57 up are the provider flags needed, splitting on multidisciplinary (58) or not (57).
          appendDecisionPath(", (Outpatient or Community)");
          if (!validateDataItem(fFIM_Motor, "FIM Motor"))
            return -1;

          if (fFIM_Motor <= 40)
          {
            appendDecisionPath(", FIM Motor<=40");
            group = 55;
          }
          else if (fFIM_Motor >= 41 && fFIM_Motor <= 56)
          {
            appendDecisionPath(", FIM Motor:41-56");
            group = 56;
          }
          else
          {
            appendDecisionPath(", FIM Motor>=57");
            if (!validateDataItem(fProviderType_Valid, "Provider Type Flags"))
              return -1;

            if (!fFlag_MultiDisciplinary)
            {
              appendDecisionPath(", NOT Multidisciplinary");
              group = 57;
            }
            else
            {
              appendDecisionPath(", Multidisciplinary");
              group = 58;
            }
          }
        }
      }
      return group;
    }
    private int Classify_Maintenance()
    {
      int snapValue = -1;

      appendDecisionPath("Maintenance");
      // Overnight episodes use the inpatient tree (groups 1 to 11), and all other episode types
      // use the ambulatory tree (groups 51 to 66).
      if (fEpisodeType == EEpisodeType.Overnight)
      {
        snapValue = Classify_Maintenance_Overnight();
      }
      else
      {
        snapValue = Classify_Maintenance_AllAmbulatory();
      }

      if (snapValue == -1)
      {
        fClassifySuccess = false;
        if (fEpisodeType == EEpisodeType.Overnight)
        {
          snapValue = CConstants.kECUngroupable_MaintenanceOvernight;
        }
        else
        {
          snapValue = CConstants.kECUngroupable_AllOtherSubacute;
        }
      }
      else
      {
        snapValue += 500;
      }

      return snapValue;
    }

    private int Classify_Maintenance_Overnight()
    {
      int group = -1;

      appendDecisionPath(", Overnight");
      if (!validateDataItem(fLengthOfStay, "Length of Stay"))
        return -1;

      // Stays that are not long term split by maintenance type, which must be valid. Long-term
      // stays ignore the maintenance type and use only RUG-ADL.
      if (!fFlag_LongTerm)
      {
        appendDecisionPath(", NOT Long Term");
        if (!validateDataItem((int)fMaintenanceType, "Maintenance Type"))
          return -1;

        // A maintenance type outside these four cases assigns no group and leaves -1.
        switch (fMaintenanceType)
        {
          case EMaintenanceType.Respite:
            {
              appendDecisionPath(", MT: Respite");
              if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                return -1;

              // Respite bands: 15 or more gives 1, 5 to 14 gives 2, and the rest gives 3. For
              // example, RUG-ADL 14 gives 2, returned as 502.
              if (fRUG_ADL >= 15)
              {
                appendDecisionPath(", RUG-ADL>=15");
                group = 1;
              }
              else if (fRUG_ADL >= 5 && fRUG_ADL <= 14)
              {
                appendDecisionPath(", RUG-ADL:5-14");
                group = 2;
              }
              else
              {
                appendDecisionPath(", RUG-ADL:4");
                group = 3;
              }
              break;
            }
          case EMaintenanceType.NursingHome:
            {
              appendDecisionPath(", MT: NursingHomeType");
              if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                return -1;

              if (fRUG_ADL >= 11)
              {
                appendDecisionPath(", RUG-ADL>=11");
                group = 4;
              }
              else
              {
                appendDecisionPath(", RUG-ADL:4-10");
                group = 5;
              }
              break;
            }
          // Convalescent care is the one maintenance type that needs no RUG-ADL.
          case EMaintenanceType.ConvalescentCare:
            {
              appendDecisionPath(", MT: ConvalescentCare");
              group = 6;
              break;
            }
          case EMaintenanceType.OtherMaintenance:
            {
              appendDecisionPath(", MT: OtherMaintenance");
              if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                return -1;

              if (fRUG_ADL >= 14)
              {
                appendDecisionPath(", RUG-ADL>=14");
                group = 7;
              }
              else
              {
                appendDecisionPath(", RUG-ADL:4-13");
                group = 8;
              }
              break;
            }
        }
      }
      else
      {
        appendDecisionPath(", Long Term Care");
        if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
          return -1;

        // Long-term bands use cut-points 17 and 10. For example, RUG-ADL 12 gives group 10,
        // returned as 510.
        if (fRUG_ADL >= 17)
        {
          appendDecisionPath(", RUG-ADL>=17");
          group = 9;
        }
        else if (fRUG_ADL >= 10 && fRUG_ADL <= 16)
        {
          appendDecisionPath(", RUG-ADL:10-16");
          group = 10;
        }
        else
        {
          appendDecisionPath(", RUG-ADL:4-9");
          group = 11;
        }
      }

      return group;
    }

    private int Classify_Maintenance_AllAmbulatory()
    {
      int group = -1;

      // Provider flags are checked first because the first split is on a medical-only team, which
      // gives 51 whatever the assessment flag holds, so that flag is not even required for it.
      if (!validateDataItem(fProviderType_Valid, "Provider Type Flags"))
        return -1;

      if (fFlag_MedicalOnly)
      {
        appendDecisionPath(", Medical Only");
        group = 51;
      }
      else
      { // Not Med
        appendDecisionPath(", NOT Medical Only");
        if (!validateDataItem(fFlag_AssessmentOnly, "AssessmentOnly Flag"))
          return -1;

        // Assessment only: multidisciplinary teams split by episode type (same day or community
        // 55, outpatient 56). Sole providers map nursing to 52, psychosocial therapy to 53 and
        // physical therapy to 54, and medical only never reaches here.
        if (fFlag_AssessmentOnly == 1)
        { // Asssment equals 1 for all Providers
          appendDecisionPath(", Assessment Only");
          if (fFlag_MultiDisciplinary)
					{
            appendDecisionPath(", Multidisciplinary");
            if (fEpisodeType == EEpisodeType.SameDay ||
                fEpisodeType == EEpisodeType.Community)
            {
              appendDecisionPath(", (SameDay or Community)");
              group = 55;
            }
            else if (fEpisodeType == EEpisodeType.Outpatient)
            {
              appendDecisionPath(", Outpatient");
              group = 56;
            }
          }
					else
					{ // N||Med||PT||PST == 1
            appendDecisionPath(", NOT Multidisciplinary");
            if (fFlag_NursingOnly)
            {
              appendDecisionPath(", Nursing Only");
              group = 52;
            }
            else if (fFlag_PsychosocialTherapyOnly)
            {
              appendDecisionPath(", PsychosocialTherapyOnly");
              group = 53;
            }
            else if (fFlag_PhysicalTherapyOnly)
            {
              appendDecisionPath(", PhysicalTherapyOnly");
              group = 54;
            }
          }
				}
				else
				{ // Assessment != 1, Case 18.2
          appendDecisionPath(", NOT Assessment Only");
          // Not assessment: multidisciplinary teams use age 27 and then RUG-ADL 12, nursing only
          // uses age 37 and then RUG-ADL 5, and therapy only uses RUG-ADL 6. A combination that
          // none of these branches assigns leaves -1.
          if (fFlag_MultiDisciplinary)
					{ // Multi Disciplinary EQ 1
            appendDecisionPath(", Multidisciplinary");
            if (!validateDataItem(fAge, "Age"))
              return -1;

            if (fAge >= 27)
            {
              appendDecisionPath(", Age>=27");
              if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                return -1;

              if (fRUG_ADL >= 12)
              {
                appendDecisionPath(", RUG-ADL>=12");
                group = 64;
              }
              else
              {
                appendDecisionPath(", RUG-ADL:4-11");
                // For example, a multidisciplinary outpatient aged 40 with RUG-ADL 8 gives 65,
                // returned as 565; the same scores in the community give 63.
                if (fEpisodeType == EEpisodeType.SameDay ||
                    fEpisodeType == EEpisodeType.Community)
                {
                  appendDecisionPath(", (SameDay or Community)");
                  group = 63;
                }
                else if (fEpisodeType == EEpisodeType.Outpatient)
                {
                  appendDecisionPath(", Outpatient");
                  group = 65;
                }
              }
            }
            else
            {
              appendDecisionPath(", Age<=26");
              group = 66;
            }
          }
          else if (fFlag_NursingOnly)
          {
            appendDecisionPath(", Nursing Only");
            if (!validateDataItem(fAge, "Age"))
              return -1;

            if (fAge >= 37)
            {
              appendDecisionPath(", Age>=37");
              if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                return -1;

              if (fRUG_ADL >= 5)
              {
                appendDecisionPath(", RUG-ADL>=5");
                group = 57;
              }
              else
              {
                appendDecisionPath(", RUG-ADL:4");
                group = 58;
              }
            }
            else
            {
              appendDecisionPath(", Age<=36");

              if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
                return -1;

              if (fRUG_ADL >= 5)
              {
                appendDecisionPath(", RUG-ADL>=5");
                group = 59;
              }
              else
              {
                appendDecisionPath(", RUG-ADL:4");
                group = 60;
              }
            }
          }
          else if (fFlag_PhysicalTherapyOnly || fFlag_PsychosocialTherapyOnly)
          {
            // Physical and psychosocial therapy share these bands: RUG-ADL 6 or more gives 61 and
            // 4 or 5 gives 62.
            appendDecisionPath(", (PhysicalTherapyOnly or PsychoSocialTherapyOnly");
            if (!validateDataItem(fRUG_ADL, "RUG-ADL"))
              return -1;

            if (fRUG_ADL >= 6)
            {
              appendDecisionPath(", RUG-ADL>=6");
              group = 61;
            }
            else if (fRUG_ADL >= 4 && fRUG_ADL <= 5)
            {
              appendDecisionPath(", RUG-ADL:4-5");
              group = 62;
            }
          }
        }
      }
      return group;
    }

    protected void DeriveDSSCodeSets_V3()
    {
      // DeriveSNAPValue translates each DSS code through its code-set list, and the number it
      // returns is cast straight into the V3 enum. So the switch cases in the trees match only if
      // the list's output numbers equal the enum values.
      fCaseType = (ECaseType_V3)DeriveSNAPValue(fCaseType_DSS, fCSVM_CaseType_DSS, "Case Type (DSS)");
      fMaintenanceType = (EMaintenanceType)DeriveSNAPValue(fMaintenanceType_DSS, fCSVM_MaintenanceType_DSS, "Maintenance Type (DSS)");

      // 7.3 Mapping to items scores
			fHoNOS_ADL = fHoNOS_ADL_65;
			// The DSS input carries the HoNOS 65+ items; copying them into the generic HoNOS
			// fields lets the psychogeriatric tree read one set of names for every format.
			fHoNOS_OveractiveBehaviour = fHoNOS_OveractiveBehaviour_65;
			fHoNOS_Total = fHoNOS_Total_65;

      // Must be after fHoNOS_65 to DSS mappings above
      DeriveDSSCodeSets_Base();
    }

    protected void DeriveProviderFlags()
    {
      // The order of checks decides the state: any -1 makes it Invalid even if another flag is
      // still -5, and all four at 0 (no provider at all) is also Invalid. Only after those does a
      // remaining -5 give Undefined.
      if (fMedical == -1 || fNursing == -1 ||
          fPhysicalTherapy == -1 || fPsychosocialTherapy == -1)
        fProviderType_Valid = EDataItemValid.Invalid;
      else if (fMedical == 0 && fNursing == 0 && fPhysicalTherapy == 0 && fPsychosocialTherapy == 0)
        fProviderType_Valid = EDataItemValid.Invalid;
      else if (fMedical == -5 || fNursing == -5 || fPhysicalTherapy == -5 || fPsychosocialTherapy == -5)
        fProviderType_Valid = EDataItemValid.Undefined;
      else
        fProviderType_Valid = EDataItemValid.Valid;

      // The derived flags are written only for Valid input; otherwise they keep the false values
      // from Initialise.
      if (fProviderType_Valid == EDataItemValid.Valid)
      {
        // With flags of 0 or 1 the sum is the number of provider types. For example, medical 1 and
        // nursing 1 give a count of 2, so the team is multidisciplinary and every *Only flag is
        // false; physical therapy alone gives a count of 1, so PhysicalTherapyOnly and
        // TherapiesOnly are both true.
        int provCount = fMedical + fNursing + fPsychosocialTherapy + fPhysicalTherapy;
        fFlag_SolePractitioner = (provCount == 1);
        fFlag_MultiDisciplinary = !fFlag_SolePractitioner;

        fFlag_NursingOnly = (fNursing == 1) && fFlag_SolePractitioner;
        fFlag_MedicalOnly = (fMedical == 1) && fFlag_SolePractitioner;
        fFlag_PsychosocialTherapyOnly = (fPsychosocialTherapy == 1) && fFlag_SolePractitioner;
        fFlag_PhysicalTherapyOnly = (fPhysicalTherapy == 1) && fFlag_SolePractitioner;
        // Unlike the other *Only flags, this one ignores SolePractitioner, so physical plus
        // psychosocial therapy also count as therapies only.
        fFlag_TherapiesOnly = (fPhysicalTherapy == 1 || fPsychosocialTherapy == 1) && fMedical == 0 && fNursing == 0;
      }
    }

    protected void DeriveFIM_FromItems_V3()
    {
      fFIM_Motor = 0;
      // The first 13 entries of fFIM_Items are summed as motor. One negative item makes the whole
      // subscale -1 and stops the sum, so a partly missing motor score is never reported as a low
      // one.
      for (int i = 0; i < 13; i++)
      {
        if (fFIM_Items[i] < 0)
        {
          fFIM_Motor = -1;
          break;
        }
        else
        {
          fFIM_Motor += fFIM_Items[i];
        }
      }

      fFIM_Cognition = 0;
      // The entries from 13 up to kNumFimItems are summed as cognition, with the same rule that
      // one negative item sets the subscale to -1.
      for (int i = 13; i < CConstants.kNumFimItems; i++)
      {
        if (fFIM_Items[i] < 0)
        {
          fFIM_Cognition = -1;
          break;
        }
        else
        {
          fFIM_Cognition += fFIM_Items[i];
        }
      }

      // The total is formed only when both subscales summed, for example motor 60 and cognition 25
      // give 85; otherwise it is -1.
      if (fFIM_Motor >= 0 && fFIM_Cognition >= 0)
        fFIM_Total = fFIM_Motor + fFIM_Cognition;
      else
        fFIM_Total = -1;
    }

    protected override void DeriveDataItems()
    {
      // Formats differ in FIM source and DSS mapping: native V3 takes FIM from subscales, the
      // FIM-detail format sums the items, and the DSS format first maps the DSS codes.
      switch (fFileFormat)
      {
        case EFileFormat.SnapNative_V3:
          {
            DeriveProviderFlags();
            DeriveFIM_FromSubscales();
            DeriveImpairmentCodeGroup();
            // Palliative care measures the long-term state from the phase dates, and all other
            // case types use the episode dates.
            if (fCaseType == ECaseType_V3.PalliativeCare)
            {
              DeriveLongTerm_FromDates(fDatePhaseStart_Valid, fDatePhaseEnd_Valid, fDatePhaseStart, fDatePhaseEnd);
            }
            else
            {
              DeriveLongTerm_FromDates(fDateStart_Valid, fDateEnd_Valid, fDateStart, fDateEnd);
            }

            DeriveAge(fDateStart_Valid, fDateStart);
            break;
          }
        case EFileFormat.SnapNative_V3_FimDetail:
          {
            DeriveProviderFlags();
            DeriveImpairmentCodeGroup();
            DeriveFIM_FromItems_V3();
            if (fCaseType == ECaseType_V3.PalliativeCare)
            {
              DeriveLongTerm_FromDates(fDatePhaseStart_Valid, fDatePhaseEnd_Valid, fDatePhaseStart, fDatePhaseEnd);
            }
            else
            {
              DeriveLongTerm_FromDates(fDateStart_Valid, fDateEnd_Valid, fDateStart, fDateEnd);
            }

            DeriveAge(fDateStart_Valid, fDateStart);
            break;
          }
        case EFileFormat.SnapDSSCompatible_V3:
          {
            // This must come first: it sets fCaseType, which the date choice below and Classify
            // both read.
            DeriveDSSCodeSets_V3();
            DeriveProviderFlags();
            DeriveFIM_FromSubscales();
            DeriveImpairmentCodeGroup();
            if (fCaseType == ECaseType_V3.PalliativeCare)
            {
              DeriveLongTerm_FromDates(fDatePhaseStart_Valid, fDatePhaseEnd_Valid, fDatePhaseStart, fDatePhaseEnd);
            }
            else
            {
              DeriveLongTerm_FromDates(fDateStart_Valid, fDateEnd_Valid, fDateStart, fDateEnd);
            }

            DeriveAge(fDateStart_Valid, fDateStart);
            break;
          }

        // The extract formats derive nothing here, so Classify sees only the values as they were
        // loaded.
        case EFileFormat.AROCExtract:
          {
            break;
          }
        case EFileFormat.PCOCExtract:
          {
            break;
          }
      }
    }
  }
}
