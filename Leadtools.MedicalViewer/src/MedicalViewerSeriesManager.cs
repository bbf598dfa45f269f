/*
 * Sorts a list of image descriptors into stacks of frames plus a separate list of scout
 * (localizer) frames. Sort copies the input and keeps only frames that share the first frame's
 * frame-of-reference UID. For those it records position, echo number and sequence name in parallel
 * lists and flags scouts by orientation and by sequence name. Flagged frames are removed from the
 * parallel lists and from the input copy, and each becomes a MedicalViewerSeriesLocalizer. The
 * rest are reordered by instance number and then by position along the slice normal, and
 * SendLoadedImage groups them into MedicalViewerSeriesStack objects. The parallel lists must stay
 * index-aligned with the input copy, so each swap and removal touches all of them; results are
 * read through Stacks and Localizers after Sort.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
    /// <summary>
    /// Sort reassigns each working list and array on every call, so each call starts from empty
    /// state and replaces the previous Stacks and Localizers.
    /// </summary>
    public class MedicalViewerSeriesManager
    {
        private List<MedicalViewerSeriesStack> _stacks;
        private List<MedicalViewerSeriesLocalizer> _localizers;
        /// <summary>
        /// Holds one null placeholder per accepted frame; its Count serves as the number of frames
        /// still in play after scouts are removed.
        /// </summary>
        private List<RasterImage> _imagesSeries;
        private List<Point3D> _imagePosition;
        private List<int> _echoNumber;
        private List<string> _sequenceNames;
        /// <summary>
        /// Z values of accepted frames kept in ascending order by AddValueToArray; sized to the
        /// input count, and only the first accepted-count entries are used.
        /// </summary>
        private double[] sliceLocationArray;
        /// <summary>
        /// Scratch buffer holding X, Y, Z of the frame being processed; reused for every frame.
        /// </summary>
        private double[] doubleArray;
        /// <summary>
        /// Orientation strings indexed by accepted-frame index, not by input index.
        /// </summary>
        private string[] imagesArray;
        /// <summary>
        /// Scout flag per accepted-frame index; entries past the accepted count stay false.
        /// </summary>
        private bool[] localizerArray;
        /// <summary>
        /// Maps an accepted-frame index back to its index in the input copy.
        /// </summary>
        private int[] localizerPosition;
        private List<string> _imagesPath;

        /// <summary>
        /// Flags the frame at arrayCounter as a scout unless an earlier frame has the same
        /// orientation. It walks backwards over earlier frames; the first one whose six values all
        /// match within 0.0001 clears the flag on both frames and returns false. If both strings
        /// are null the search stops and the frame stays a scout; if only one is null, that earlier
        /// frame is skipped. Example: "1\0\0\0\1\0" after an identical earlier string returns false
        /// and unflags both.
        /// </summary>
        bool isLocalizer(string[] imagesArray, bool[] localizerArray, int arrayCounter)
        {
            string[] tokens;
            float[] pos;
            float[] refPos;

            string refImage;
            string image = imagesArray[arrayCounter];

            // Default is scout; only a matching earlier orientation clears it.
            localizerArray[arrayCounter] = true;

            // Compare with image before
            for (int j = arrayCounter - 1; j >= 0; j--)
            {
                refImage = imagesArray[j];

                // No image orientation : most probably a localizer
                if (image == null && refImage == null)
                    break;

                // All values may not be exactly equal
                if (refImage != null && image != null)
                {
                    refPos = new float[6];
                    pos = new float[6];

                    // Each string must hold at least six backslash-separated numbers, or indexing
                    // tokens throws.
                    tokens = refImage.Split(new Char [] {'\\'});
                    for (int i=0; i<6; i++)
                        refPos[i] = (float) Convert.ToDouble(tokens[i]);

                    tokens = image.Split(new Char [] {'\\'});
                    for (int i=0; i<6; i++)
                        pos[i] = (float) Convert.ToDouble(tokens[i]);

                    for (int i=0; i<6; i++)
                    {
                        // One value outside tolerance ends the comparison with this earlier frame;
                        // the outer loop moves on to the next earlier one.
                        if (Math.Abs(pos[i] - refPos[i]) > 0.0001)
                            break;

                        // all values are equal: not a localizer
                        if (i==5)
                        {
                            // The earlier frame is unflagged as well, because it may have been
                            // flagged as a scout when it was processed alone.
                            localizerArray[j]        = false;
                            localizerArray[arrayCounter] = false;
                            return false;
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// U1 marshals the bool as one byte. Every path that returns ends with true except a false
        /// from SortImages, and SortImages returns SendLoadedImage's result, which ends with true;
        /// errors such as a zero slice normal surface as exceptions instead.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Sort(List<MedicalViewerImageData> inputList)
        {
            // Removals and reordering act on this copy, so the caller's list keeps its length and
            // order.
            List<MedicalViewerImageData> mediInputList = new List<MedicalViewerImageData>(inputList);
            int i=0;
            int j;
            int k;
            // Index into the input copy of the frame that later supplies pixel spacing and
            // orientation.
            int nMax = 0;

            int inputCount = mediInputList.Count;
        
            // initializing all object list
            _stacks          = new List<MedicalViewerSeriesStack>();
            _localizers      = new List<MedicalViewerSeriesLocalizer>();
            _imagesSeries    = new List<RasterImage>();
            _echoNumber      = new List<int>();
            _sequenceNames   = new List<string>();

            // arrays
            sliceLocationArray   = new double[inputCount];
            doubleArray          = new double[3];
            imagesArray          = new String[inputCount];
            localizerArray       = new bool[inputCount];
            localizerPosition    = new int[inputCount];
            _imagePosition       = new List<Point3D>();

            // Counts accepted frames and is the next free index into the per-frame arrays.
            int orientation = 0;

            if (inputCount > 0)
            {
                // Frames with a different frame-of-reference UID are skipped entirely and reach
                // neither stacks nor localizers.
                string frameOfReference = mediInputList[0].FrameOfReferenceUID;

                // to avoid loading localizer
                localizerArray[0] = true;

                // loading frame
                for (i=0; i < inputCount; i++)
                {
                    // Written before the UID check, so a rejected frame's string is overwritten by
                    // the next accepted frame at the same index.
                    imagesArray[orientation] = mediInputList[i].ImageOrientation;

                    if(frameOfReference == mediInputList[i].FrameOfReferenceUID)
                    {
                        Point3D imagePos = mediInputList[i].ImagePosition;
                        // to avoid ploting on different image orientations ex: axial and coronal
                        doubleArray[0] = imagePos.X;
                        doubleArray[1] = imagePos.Y;
                        doubleArray[2] = imagePos.Z;
                        // Inserts Z into the sorted slice locations and returns where it landed.
                        int addValue = AddValueToArray(doubleArray[2], sliceLocationArray, orientation, doubleArray);

                        // Lets the localizer loop and the removal loop find this frame in the
                        // input copy.
                        localizerPosition[orientation] = i;

                        // not a localizer
                        if(!isLocalizer(imagesArray, localizerArray, orientation))
                        {
                            if (nMax == -1)
                                nMax = addValue;
                        }

                        // newDoubleArr is the same array as doubleArray; building a fresh Point3D
                        // from its values keeps later overwrites of the buffer out of the stored
                        // positions.
                        double[] newDoubleArr = doubleArray;
                        Point3D newPosPt = new Point3D((float)newDoubleArr[0],
                                                       (float)newDoubleArr[1],
                                                       (float)newDoubleArr[2]);

                        _imagePosition.Add(newPosPt);
                        // The placeholder keeps _imagesSeries aligned with the other parallel
                        // lists.
                        _imagesSeries.Add(null);
                        orientation++;

                        _echoNumber.Add(mediInputList[i].EchoNumber);
                        _sequenceNames.Add(mediInputList[i].SequenceName);
                    }
                }
            }
        
            // This is a second scout rule. A frame whose sequence name no other non-scout frame
            // shares is also treated as a scout. It indexes _sequenceNames up to the number of
            // accepted frames.
            for (j = 0; j < orientation; j++)
            {
                // verifying if it is a localizer ...
                bool test = false;
                for (k = 0; k < orientation; k++)
                {
                    // Only non-scout frames other than j count as partners, and flags set in
                    // earlier iterations apply at once. Example with names A, B and no scouts yet:
                    // frame 0 has no partner and is flagged, then frame 1's only partner is now a
                    // scout, so it is flagged too.
                    if(j!=k&&localizerArray[k] == false)
                    {
                        if ((String)_sequenceNames[k] == _sequenceNames[j])
                        {
                            test = true;
                            break;
                        }
                    }
                }

                if (test == false)
                    localizerArray[j] = true;
            }

            // slices collects the flagged accepted-frame indices in ascending order and l counts
            // them; firstSequence and firstEcho record the first and second unflagged indices.
            int [] slices = new int[inputCount];

            int l = 0;

            int firstSequence = -1;
            int firstEcho     = -1;

            int member = 0;
            for (member = 0; member < inputCount; member++)
            {
                if (localizerArray[member])
                {
                    slices[l] = member;
                    l++;
                }
                else if(firstSequence == -1)
                {
                    firstSequence = member;
                }
                else if(firstEcho == -1)
                {
                    firstEcho = member;
                }
            }

            int ndeleted = 0;
            int n = 0;

            // Removes flagged frames from the parallel lists while a list holds more than one
            // entry.
            for (n = 0; n < l; n++)
            {
                // remove the localizer images from the slices
                if (_imagesSeries.Count != 1)
                {
                    // Subtracting ndeleted offsets the shift caused by earlier removals. Example:
                    // flagged 1 and 3 remove index 1, then index 3 - 1 = 2.
                    _imagePosition.RemoveAt(slices[n] - ndeleted);
                    _imagesSeries.RemoveAt(slices[n] - ndeleted);
                    _echoNumber.RemoveAt(slices[n] - ndeleted);
                    _sequenceNames.RemoveAt(slices[n] - ndeleted);
                    ndeleted++;
                }
                else
                {
                    // With one entry left only _imagesSeries is emptied; the other lists keep
                    // their entries.
                    _imagesSeries.Clear();
                }
            }

            // Trims positions to the number of frames that remain.
            if (_imagesSeries.Count != 0)
                _imagePosition.RemoveRange(_imagesSeries.Count, _imagePosition.Count - _imagesSeries.Count);

            // loading localizers
            for (j = 0; j < orientation; j++)
            {
                // Each flagged accepted frame becomes a localizer built from its entry in the
                // input copy.
                if (localizerArray[j] == true)
                {
                    int n1 = localizerPosition[j];
                    if (n1 != -1)
                    {
                        MedicalViewerImageData imageData = mediInputList[n1];
                        _localizers.Add(new MedicalViewerSeriesLocalizer(imageData));
                    }
                }
            }

            // Scout frames are also dropped from the input copy so it stays aligned with the
            // parallel lists.
            for (n = l - 1; n >= 0; n--)
                mediInputList.RemoveAt(localizerPosition[slices[n]]);
        
            // Stacks are built only when unflagged frames remain.
            if (_imagesSeries.Count != 0 && nMax != -1)
            {
                // slice spacing - keep Y spacing (activvalue in DICOM viewer)
                // usually rows spacing (0028,0030) rowSpacing \ columnSpacing
                Point2D spacing = mediInputList[nMax].PixelSpacing;
                // Only the Y component is used, later as both spacing values.
                float ySpacing = (float)spacing.Y;

                // get orientation
                double[] Orient = new double[6];
                // Orient stays all zero when the orientation is missing; en-US parsing fixes '.'
                // as the decimal separator.
                if (mediInputList[nMax].ImageOrientation != null)
                {
                    string[] tokens = mediInputList[nMax].ImageOrientation.Split(new Char[] {'\\'});
                    for (j=0; j<6; j++)
                    {
                        String stringVal = tokens[j];
                        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US", false);
                        Orient[j] = Double.Parse(stringVal, culture);
                    }
                }

                // A missing orientation bypasses SortImages, whose CreateSortingArray throws on a
                // zero normal. Stacks get zero spacing, the same point for both positions and a
                // null instance list, so every frame counts as part of the single object.
                if (inputCount != 0 && mediInputList[nMax].ImageOrientation == null)
                {
                    Point2D pixelSpacing = new Point2D(0, 0);

                    SendLoadedImage(mediInputList, mediInputList.Count, mediInputList[nMax].ImagePosition,
                                    mediInputList[nMax].ImagePosition, pixelSpacing, null);
                }
                else if(SortImages(
                                    mediInputList, _imagesSeries,
                                    _imagePosition, Orient, ySpacing) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills sortedArray with each frame's position projected onto the slice normal, the cross
        /// product of the row (orient 0..2) and column (orient 3..5) direction vectors. Example:
        /// row (1,0,0) and column (0,1,0) give normal (0,0,1), so position (10, 20, -35) projects
        /// to -35.
        /// </summary>
        void CreateSortingArray(List<Point3D> position, double[] orient, int frameCount, double[] sortedArray)
        {
            double yPart;
            double xyPart;
            double projection;
            int frame;
            double[] xcrossy = new double[3];

            // Cross product row x column; its direction is perpendicular to the image plane.
            xcrossy[0] = (orient[1] * orient[5]) - (orient[2] * orient[4]);
            xcrossy[1] = (orient[2] * orient[3]) - (orient[0] * orient[5]);
            xcrossy[2] = (orient[0] * orient[4]) - (orient[1] * orient[3]);

            double crossY = xcrossy[1];
            double crossX = xcrossy[0];
            double crossZ = xcrossy[2];
            double norm = ((crossX * crossX) + (crossY * crossY)) + (crossZ * crossZ);
            // A squared length below 0.001 means parallel or zero vectors, such as an all-zero
            // orientation, and throws rather than divide by near zero.
            if (norm < 0.001f)
            {
                throw new Exception("Invalid orientation values");
            }

            norm = Math.Sqrt(norm);

            // Normalized so projections are distances in the position's units.
            xcrossy[0] = xcrossy[0] / norm;
            xcrossy[1] = xcrossy[1] / norm;
            xcrossy[2] = xcrossy[2] / norm;


            for (frame = 0; frame < frameCount; frame++)
            {
                // All three names refer to the same point, so the result is the dot product of
                // that point with the unit normal.
                Point3D pos = position[frame];
                Point3D refpt = position[frame];
                Point3D pt1 = position[frame];
                yPart = refpt.Y * xcrossy[1];
                xyPart = (pos.X * xcrossy[0]) + yPart;
                projection = (pt1.Z * xcrossy[2]) + xyPart;
                sortedArray[frame] = projection;
            }
        }

        /// <summary>
        /// Orders the frames, derives the slice step, and passes two reference positions and a
        /// spacing to SendLoadedImage. First a bubble sort by instance number, then mapping values
        /// per frame, then a bubble sort by projection onto the slice normal. Every swap is applied
        /// to list, _echoNumber, _sequenceNames, _imagesSeries and position together. The loops are
        /// bounded by position.Count, so list must hold at least that many entries.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SortImages(
                            List<MedicalViewerImageData> list, List<RasterImage> imageSeries,
                            List<Point3D> position, double[] orientation, double ySpacing
                        )
        {
            int i;
            int j;
            int step;
            double[] sortedArray;
            float[] distances;
            float length;
            float distance;
            Point3D firstPosition;
            Point3D secondPosition;
            Point3D delta;
            Point2D spacing;

            #region Sorting by instance number
            // Bubble sort with strict '>' is stable, so equal instance numbers keep their input
            // order.
            for (int posCount = 0; posCount < position.Count; posCount++)
            {
                for (int valCount = 0; valCount < position.Count - 1; ++valCount)
                {
                    if (list[valCount].InstanceNumber > list[valCount + 1].InstanceNumber)
                    {
                        MedicalViewerImageData exchangeList = list[valCount];
                        list[valCount] = list[valCount + 1];
                        list[valCount + 1] = exchangeList;

                        //echo number
                        int exchangeEchoNumber = _echoNumber[valCount];
                        _echoNumber[valCount] = _echoNumber[valCount + 1];
                        _echoNumber[valCount + 1] = exchangeEchoNumber;

                        //sequences name
                        string exchangeSequence = _sequenceNames[valCount];
                        _sequenceNames[valCount] = _sequenceNames[valCount + 1];
                        _sequenceNames[valCount + 1] = exchangeSequence;

                        //series name
                        RasterImage exchangeImage = _imagesSeries[valCount];
                        _imagesSeries[valCount] = _imagesSeries[valCount + 1];
                        _imagesSeries[valCount + 1] = exchangeImage;

                        //spatial position
                        Point3D exchangePos = position[valCount];
                        position[valCount] = position[valCount + 1];
                        position[valCount + 1] = exchangePos;
                    }
                }
            }
            #endregion

            #region Mapping the instances
            // Built after the instance sort, so each frame's occurrence count of its position,
            // echo and sequence follows instance order.
            int [] matchInstanceList = this.CreateMappingList(list);
            #endregion

            sortedArray  = new double[position.Count];
            this.CreateSortingArray(position, orientation, position.Count, sortedArray);

            // Strict '>' keeps instance order among equal projections; matchInstanceList moves
            // with its frame so it stays aligned.
            for (i = 0; i < position.Count; i++)
            {
                for (j = 0; j < position.Count - 1; j++)
                {
                    double currentValue = sortedArray[j];
                    double nextValue = sortedArray[j + 1];
                    if (currentValue > nextValue)
                    {
                        sortedArray[j] = nextValue;
                        sortedArray[j + 1] = currentValue;

                        MedicalViewerImageData SwapList = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = SwapList;

                        //swap echo nomber
                        int SwapEcho = _echoNumber[j];
                        _echoNumber[j] = _echoNumber[j + 1];
                        _echoNumber[j + 1] = SwapEcho;

                        //swap sequence name
                        string SwapSeqName = _sequenceNames[j];
                        _sequenceNames[j] = _sequenceNames[j + 1];
                        _sequenceNames[j + 1] = SwapSeqName;

                        //swap used images
                        RasterImage SwapImages = _imagesSeries[j];
                        _imagesSeries[j] = _imagesSeries[j + 1];
                        _imagesSeries[j + 1] = SwapImages;

                        //swap position
                        Point3D SwapPos = position[j];
                        position[j] = position[j + 1];
                        position[j + 1] = SwapPos;

                        //swap element order list
                        int SwapMappingInstance = matchInstanceList[j];
                        matchInstanceList[j] = matchInstanceList[j + 1];
                        matchInstanceList[j + 1] = SwapMappingInstance;
                    }
                }
            }

            // After sorting, the first frame has the lowest projection and serves as the origin.
            Point3D origin = position[0];
            firstPosition = new Point3D(origin.X, origin.Y, origin.Z);

            distances = new float[position.Count];

            // distance, in frames, between two slices of the same object
            step = _sequenceNames.IndexOf(_sequenceNames[0], 1);
            if (step == 1)
            {
                step = _echoNumber.IndexOf(_echoNumber[0], 1);
                if (step == 1)
                {
                    for (i = 1; i < matchInstanceList.Length; i++)
                    {
                        if (matchInstanceList[i] == matchInstanceList[0])
                        {
                            step = i;
                            break;
                        }
                    }
                }
            }

            // distances[i] is the gap between frame i and the frame step places before it; entries
            // below step stay 0.
            for (i = step; i < position.Count; i++)
                distances[i] = (float)this.CalculateZVoxelSpacing(position[i], position[i - step]);

            // After this ascending sort the unset zeros fill the first step slots, so
            // distances[step] is the smallest of the computed gaps.
            for (i = 0; i < position.Count; i++)
            {
                for (j = 0; j < position.Count - 1; j++)
                {
                    if (distances[j] > distances[j + 1])
                    {
                        float swapDistance = distances[j];
                        distances[j] = distances[j + 1];
                        distances[j + 1] = swapDistance;
                    }
                }
            }

            Point3D stepPosition = position[step];
            double stepX = stepPosition.X;
            double stepY = stepPosition.Y;
            double stepZ = stepPosition.Z;
            double originX = origin.X;
            double originY = origin.Y;
            double originZ = origin.Z;

            // Vector from the origin to the frame step places later.
            delta = new Point3D(stepX - originX, stepY - originY, stepZ - originZ);
            length = (float)this.CalculateZVoxelSpacing(stepPosition, origin);

            // Avoids division by zero when the two frames coincide; delta is then zero anyway.
            if (length == 0)
            {
                length = 1;
            }

            distance = distances[step];
            // Rescales delta to the smallest gap. Example: origin (0,0,0), step frame (0,0,6),
            // smallest gap 3 give delta (0,0,3) and second position (0,0,3).
            delta.X = (float)(delta.X * (double)distance / length);
            delta.Y = (float)(delta.Y * (double)distance / length);
            delta.Z = (float)(delta.Z * (double)distance / length);

            secondPosition = new Point3D(delta.X + originX, delta.Y + originY, delta.Z + originZ);

            // The single Y spacing is used for both axes.
            double spacingValue = (float)ySpacing;
            spacing = new Point2D(spacingValue, spacingValue);

            return SendLoadedImage(list, position.Count, firstPosition, secondPosition, spacing, matchInstanceList);
        }

        /// <summary>
        /// Creates one stack for every combination of distinct orientation, object index
        /// 1..lastObject, distinct echo number and distinct sequence name, even when no frame
        /// matches. Frames matching all four are added in their current order. Example: 2
        /// orientations, 1 object, 2 echoes and 1 name give 4 stacks. Frames are tested through
        /// _echoNumber and _sequenceNames by index, so those lists must be aligned with list.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SendLoadedImage(
                List<MedicalViewerImageData> list, int count,
                Point3D FirstPosition, Point3D SecondPosition, Point2D PixelSpacing, int[] instanceList
            )
        {
            int i;
            int j, k;

            // Starts at 1 so one object pass runs when there is no instance list; otherwise the
            // largest mapping value, which is the highest repeat count of any position.
            int lastObject = 1;

            // Reconstruct 3D we need to find each series
            List<int> pEchoCountB;
            List<int> pEchoCount;

            // Distinct orientations of list, in first-seen order.
            List<float[]> localizerOrientationList = GetOrientationList(list);

            pEchoCount = new List<int>();
            // Returns the distinct sequence names; pEchoCount receives a count per name and its
            // Count bounds the name loop.
            List<string> sequenceNameCount = GetSequenceNameCount(pEchoCount);

            pEchoCountB = new List<int>();
            List<int> echoCount;

            // Returns the distinct echo numbers; pEchoCountB receives a count per echo and its
            // Count bounds the echo loop.
            echoCount = GetEchoCount(pEchoCountB);

            if (instanceList != null) // in list we have all slices.. we need to find the last
            {
                for (k = 0; k < instanceList.Length; k++)
                    lastObject = Math.Max(lastObject, instanceList[k]);
            }

            for (j = 0; j < localizerOrientationList.Count; j++)
            {
                for (k = 0; k < lastObject; k++)
                {
                    for (i = 0; i < pEchoCountB.Count; i++)
                    {
                        int echoNumber = echoCount[i];

                        for (int n = 0; n < pEchoCount.Count; n++)
                        {
                            string Data = (string)sequenceNameCount[n];

                            MedicalViewerSeriesStack stack;
                            stack = new MedicalViewerSeriesStack();
                            _stacks.Add(stack);
                            stack.PixelSpacing = PixelSpacing;
                            stack.EchoNumber = echoNumber;

                            stack.SequenceName = Data;

                            // A null orientation string is compared as six zeros, matching the
                            // zero entry GetOrientationList makes for null arrays.
                            for (int f = 0; f < count; f++)
                                if
                                (
                                    echoNumber == _echoNumber[f] &&
                                    Data == _sequenceNames[f] &&
                                    OrientationValuesAreEqual(localizerOrientationList[j], list[f].ImageOrientation) &&
                                    IsPartOfObjectBasedOnInstanceNumber(f, k + 1, instanceList)
                                )
                                    stack.Items.Add(list[f]);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the distinct echo numbers in first-seen order and appends a matching occurrence
        /// count for each to echoCount. Example: echoes 1, 2, 1 return [1, 2] and append counts [2,
        /// 1].
        /// </summary>
        List<int> GetEchoCount(List<int> echoCount)
        {
            int i;
            List<int> intTab = new List<int>();

            int echo;
            foreach (int item in this._echoNumber)
            {
                echo = item;
                // Linear search, so this runs in quadratic time in the frame count.
                i = intTab.IndexOf(echo);
                if (i == -1)
                {
                    intTab.Add(echo);
                    echoCount.Add(1);
                }
                else
                {
                    echoCount[i] = echoCount[i] + 1;
                }
            }

            return intTab;
        }

        /// <summary>
        /// Same as GetEchoCount but for sequence names; null names are counted together as one
        /// distinct value.
        /// </summary>
        List<string> GetSequenceNameCount(List<int> echoCount)
        {
            int i;
            List<string> strTab = new List<string>();

            string echo;
            foreach (string item in this._sequenceNames)
            {
                echo = item;
                i = strTab.IndexOf(echo);
                if (i == -1)
                {
                    strTab.Add(echo);
                    echoCount.Add(1);
                }
                else
                {
                    echoCount[i] = echoCount[i] + 1;
                }
            }

            return strTab;
        }

        /// <summary>
        /// Returns the Euclidean distance between the two points over all three axes. Example:
        /// (0,0,0) and (3,4,0) give 5.
        /// </summary>
        double CalculateZVoxelSpacing(Point3D Position1, Point3D Position2)
        {
            double position1V = Position1.Z;
            double position1Y = Position1.Y;
            double position1X = Position1.X;
            Point3D p3d = new Point3D(position1X - Position2.X, position1Y - Position2.Y, position1V - Position2.Z);
            Point3D kTripoint = p3d;

            double deltaX = kTripoint.X;
            double sumX = kTripoint.X * deltaX;
            double deltaY = kTripoint.Y;
            double sumXY = (kTripoint.Y * deltaY) + sumX;
            double deltaZ = kTripoint.Z;

            return Math.Sqrt((kTripoint.Z * deltaZ) + sumXY);
        }

        /// <summary>
        /// Walks runs of consecutive positions and tracks in ptRewrite the start point of the
        /// longest run. It collects the sorted instance numbers of every frame at that point into
        /// instanceArray and sets assending from the first two frames. The return value is the
        /// length of the final run, or 1 when that run or the list is a single frame.
        /// </summary>
        int GetMaximumNumberOfIdenticalImagePosition(List<MedicalViewerImageData> list, List<Point3D> position, ref bool assending, ref List<int> instanceArray)
        {
            Point3D pt = new Point3D();

            if (position.Count >= 1)
            {
                int i;
                int numRewrite;

                pt = position[0];
                Point3D ptRewrite = position[0];

                int numMax;
                int numMaxInit;

                numMax = 1;
                numMaxInit = 1;
                assending = true;

                for (numRewrite = 1; numRewrite < position.Count; numRewrite++)
                {
                    // A run ends when the position differs from the run's start point, or when the
                    // echo or sequence differs from the first frame's.
                    if (!Point3D.PointsAreEqual(position[numRewrite], pt) || (list[0].EchoNumber != list[numRewrite].EchoNumber) || (list[0].SequenceName != list[numRewrite].SequenceName))
                    {
                        if (numMaxInit > numMax)
                        {
                            numMax = numMaxInit;
                            ptRewrite = pt;
                        }

                        numMaxInit = 1;
                        pt = position[numRewrite];
                        continue;
                    }

                    numMaxInit++;
                }

                if (numMaxInit > numMax)
                    ptRewrite = pt;

                if (numMaxInit == 1)
                    return 1;

                instanceArray = new List<int>();

                for (i = 0; i < position.Count; i++)
                {
                    if (Point3D.PointsAreEqual(position[i], ptRewrite))
                        instanceArray.Add(list[i].InstanceNumber);
                }

                instanceArray.Sort();

                // Reached only when the final run has at least two frames, so at least two
                // positions exist.
                if (list[1].InstanceNumber > list[0].InstanceNumber)
                    assending = true;
                else
                    assending = false;

                return numMaxInit;
            }

            return 1;
        }

        /// <summary>
        /// With an instance list, a frame belongs to object objectIndex (1-based) only when its
        /// mapping value equals it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsPartOfObjectBasedOnInstanceNumber(int frameIndex, int objectIndex, int[] instanceList)
        {
            // Not loading based on instance number
            if (instanceList == null)
                return true;

            if (instanceList[frameIndex] == objectIndex)
                return true;

            return false;
        }

        /// <summary>
        /// Null until Sort has run.
        /// </summary>
        public List<MedicalViewerSeriesStack> Stacks { get { return _stacks; } }

        public List<MedicalViewerSeriesLocalizer> Localizers { get { return _localizers; } }

        /// <summary>
        /// Returns the first index whose position (by PointsAreEqual), echo number and sequence
        /// name all match, or -1.
        /// </summary>
        int IsAlreadyListed(MedicalViewerImageData pObject, List<MedicalViewerImageData> plist)
        {
            for (int i = 0; i < plist.Count; ++i)
            {
                MedicalViewerImageData listItem = plist[i];
                Point3D items = listItem.ImagePosition;

                if (Point3D.PointsAreEqual(pObject.ImagePosition, items) && (pObject.EchoNumber == listItem.EchoNumber) && (pObject.SequenceName == listItem.SequenceName))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Gives each frame the 1-based occurrence number of its position, echo and sequence,
        /// counted in list order. Example: frames at P, Q, P with equal echo and sequence give 1,
        /// 1, 2.
        /// </summary>
        int[] CreateMappingList(List<MedicalViewerImageData> list)
        {
            int i, j;
            List<MedicalViewerImageData> numTabTemp = new List<MedicalViewerImageData>();
            List<int> numNumber = new List<int>();
            int[] numInfo;
            MedicalViewerImageData pt3DBis;

            numInfo = new int[list.Count];

            for (i = 0; i < list.Count; ++i)
            {
                j = IsAlreadyListed(list[i], numTabTemp);

                if (j != -1)
                {
                    int valueNumber = numNumber[j] + 1;
                    numNumber[j] = valueNumber;
                    numInfo[i] = numNumber[j];
                }
                else
                {
                    Point3D numCoord = list[i].ImagePosition;
                    Point2D numSpacing = list[i].PixelSpacing;
                    // A new MedicalViewerImageData carrying the key fields is stored rather than
                    // the frame itself.
                    pt3DBis = new MedicalViewerImageData(null, numCoord, list[i].ImageOrientation, numSpacing, list[i].EchoNumber, list[i].FrameOfReferenceUID, list[i].InstanceNumber);
                    pt3DBis.SequenceName = list[i].SequenceName;
                    numTabTemp.Add(pt3DBis);
                    numNumber.Add(1);
                    numInfo[i] = 1;
                }
            }

            return numInfo;
        }

        /// <summary>
        /// Parses the string with en-US rules and compares it value by value with a 0.0001
        /// tolerance; a null string is treated as six zeros. Example: "1\0\0\0\1\0" against
        /// {1,0,0,0,1,0} is true. Only as many values as there are tokens are compared, and more
        /// than six tokens overflow the six-slot array.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool OrientationValuesAreEqual(float[] orientation1, string orientation2)
        {
            int i;
            string[] tokens;

            float[] trueOrientation2 = new float[6];

            string tokenCounter = @"\";
            if (orientation2 != null)
            {
                // we need to read this specifique orientation to compare
                tokens = orientation2.Split(tokenCounter.ToCharArray());
            }
            else
            {
                // not there, possibly an axial image...
                tokens = new String[] { "0", "0", "0", "0", "0", "0" };
            }

            // Example: a string with four tokens compares only the first four values.
            for (int j = 0; j < tokens.Length; j++)
            {
                string tokenData = tokens[j];
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US", false);
                double newValue = double.Parse(tokenData, culture);
                trueOrientation2[j] = (float)newValue;
            }

            for (i = 0; i < tokens.Length; ++i)
            {
                if (Math.Abs(trueOrientation2[i] - orientation1[i]) > 0.0001)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Needs at least six backslash-separated numbers in each non-null string; extra tokens are
        /// ignored.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool OrientationValuesAreEqual(string orientation1, string orientation2)
        {
            // additional test to be sure
            //If orientation 1 and 2 are null they are considered aquals
            //If orientation 1 and only 1 is null they are considered different

            int i;
            string[] tokens;
            float[] firstOrientation = new float[6];
            float[] secondOrientation = new float[6];

            if (orientation2 == null && orientation1 == null)//Then equals
                return true;

            if (orientation1 == null)
                return false;

            if (orientation2 == null)
                return false;

            string tokenCounter = @"\";

            // we need to read this specifique orientation to compare
            tokens = orientation1.Split(tokenCounter.ToCharArray());

            for (i = 0; i < 6; i++)
                firstOrientation[i] = (float)Convert.ToDouble(tokens[i]);

            tokens = orientation2.Split(tokenCounter.ToCharArray());

            for (i = 0; i < 6; i++)
                secondOrientation[i] = (float)Convert.ToDouble(tokens[i]);

            for (i = 0; i < 6; i++)
            {
                if (Math.Abs((secondOrientation[i] - firstOrientation[i])) > 0.0001)
                {
                    return false;
                }
            }

            return true;
        }

        // One stack contains items with the same 3D Position and one same orientation
        List<float[]> GetOrientationList(List<MedicalViewerImageData> list)
        {
            // Collects distinct orientations in first-seen order, each stored as a six-value copy.
            // list must be non-empty because list[0] seeds the result, with zeros when its array
            // is null. Two orientations are equal only when all six values are within 0.0001.
            List<float[]> orientationList = new List<float[]>();
            float[] currentOrientation = new float[0];
            int count;
            int count2;

            // First orientation
            currentOrientation = new float[6];

            if (list[0].ImageOrientationArray != null)
                Array.Copy(list[0].ImageOrientationArray, currentOrientation, 6);
            orientationList.Add(currentOrientation);

            // Search for other orientations
            // number of orientation === number of stack
            for (count2 = 1; count2 < list.Count; count2++)
            {
                currentOrientation = list[count2].ImageOrientationArray;
                if (currentOrientation == null)
                    currentOrientation = new float[] { 0, 0, 0, 0, 0, 0 };

                // count reaches orientationList.Count only when no stored orientation matched.
                for (count = 0; count < orientationList.Count; count++)
                {
                    int hasDifferentOrientationCount = 0;

                    for (int orentationValue = 0; orentationValue < 6; orentationValue++)
                    {
                        if (Math.Abs((orientationList[count][orentationValue] - currentOrientation[orentationValue])) > 0.0001)
                            hasDifferentOrientationCount = 1;
                    }

                    if (hasDifferentOrientationCount == 0)
                        break;
                }

                // not equals to any orientation in orientation list,
                // add it to the list
                if (count >= orientationList.Count)
                {
                    float[] newOrientation = new float[6];

                    Array.Copy(currentOrientation, newOrientation, 6);
                    orientationList.Add(newOrientation);
                }
            }

            return orientationList;
        }

        /// <summary>
        /// Appends a six-value copy of nextOrientation, or of zeros when it is null, unless a
        /// stored entry matches all six values within 0.0001.
        /// </summary>
        void CheckAndAddIfNotAlreadyTheOrienationList(List<float[]> orientationList, float[] nextOrientation)
        {
            if (nextOrientation == null)
                nextOrientation = new float[] { 0, 0, 0, 0, 0, 0 };

            int i;
            for (i = 0; i < orientationList.Count; i++)
            {
                int hasDifferentOrientationCount = 0;

                for (int orentationValue = 0; orentationValue < 6; orentationValue++)
                {
                    if (Math.Abs((orientationList[i][orentationValue] - nextOrientation[orentationValue])) > 0.0001)
                        hasDifferentOrientationCount = 1;
                }

                if (hasDifferentOrientationCount == 0)
                    break;
            }

            // not equals to any orientation in orientation list,
            // add it to the list
            if (i == orientationList.Count)
            {
                float[] newOrientation = new float[6];

                Array.Copy(nextOrientation, newOrientation, 6);
                orientationList.Add(newOrientation);
            }
        }

        /// <summary>
        /// Inserts newValue into the sorted prefix of length count and returns its index. Strict
        /// '&lt;' puts equal values after existing ones. Example: prefix [1, 3, 5] and 3 give [1,
        /// 3, 3, 5] and return 2; 6 is appended and returns 3. The array must have room for count +
        /// 1 entries.
        /// </summary>
        int AddValueToArray(double newValue, double[] sliceLocationArray, int count, double[] minimum)
        {
            int insertPos;

            // sorting list
            // find position to insert new object
            for (insertPos = 0; insertPos < count; insertPos++)
            {
                if (newValue < sliceLocationArray[insertPos])
                    break;
            }

            int indexNeed = count;

            if (count != insertPos)
            {
                // Shifts the tail up by one, from the end backwards, so no value is overwritten
                // before it moves.
                for (; indexNeed > insertPos; indexNeed--)
                {
                    sliceLocationArray[indexNeed] = sliceLocationArray[indexNeed - 1];
                }

                sliceLocationArray[insertPos] = newValue;
                return insertPos;
            }
            else
            {
                sliceLocationArray[count] = newValue;
                return count;
            }
        }
    }
}
