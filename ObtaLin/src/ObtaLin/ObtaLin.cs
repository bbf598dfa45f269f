using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using Xceed.Compression;
using Xceed.Zip;

namespace ObtaLin
{
    /// <summary>
    /// Compressionlevels used in this class
    /// </summary>
    public enum CompressionLevel
    {
       /// <summary>
       /// No compression
       /// </summary>
       None = 0,
       /// <summary>
       /// Normal
       /// </summary>
       Normal = 1,
       /// <summary>
       /// Lowest
       /// </summary>
       Lowest = 2,
       /// <summary>
       /// Highest
       /// </summary>
       Highest = 3
    }

    /// <summary>
    /// Can be 1) Splitting on a phisical level Max file size on each compnent
    /// 2) A logical level splitting the files into folders e.g. FILE1 in folder FILE1, FILE2 in folder FILE2 
    /// 3) A logical level splitting the files into folders and splitting the components is combined 
    /// FILE1 in folder 01, FILE2 in folder 01, FILE3 in folder 2
    /// (The Max file size of each components still applies)
    /// </summary>
    public enum SplitningsMethod
    {
       /// <summary>
       /// No splitting
       /// </summary>
       Ingen = 0,

        /// <summary>
        /// Phisical splitning - max file size per/component
        /// </summary>
        KunKomponent = 1,

        /// <summary>
        /// Physical splitning and logical splitning based on the filename of a specific folder
        /// </summary>
        LogiskOgKomponent = 2,

        /// <summary>
        /// Physical and logical splitning based on treelevels
        /// </summary>
        LogiskMappeOgKomponent = 3
    }

    /// <summary>
    /// Format of the numbering of splitted files
    /// </summary>
    public enum SplitNameformat
    {
        /// <summary>
        /// Xceeds standard ZIP5.4 ActiveX/Activex2 - 4 digits following a period
        /// </summary>
        XceedZipActiveX = 1,

        /// <summary>
        /// WinZip-format 3 digits following a period and starting at 001
        /// </summary>
        WinZip =  0,

        /// <summary>
        /// PkZip-format 3 digits following a period and starting at 001
        /// </summary>
        PkZip = 2,

        /// <summary>
        /// No special format
        /// </summary>
        None = 3

    }

    /// <summary>
    /// Defining what Zipper should do
    /// </summary>
    public enum ObtaLinFunction
    {
       /// <summary>
       /// Test input
       /// </summary>
       TestInput = 0,

      /// <summary>
      /// Zip
      /// </summary>
      Zip = 1,

       /// <summary>
       /// Unzip
       /// </summary>
       Unzip = 2,

       /// <summary>
       /// Unzip a single file
       /// </summary>
       UnzipSingleFile = 3,

       /// <summary>
       /// Compare the contents of a Zipfile and a folder
       /// </summary>
       CompareContents = 4,

       /// <summary>
       /// Check the Md5fil in an unzipped folder
       /// </summary>
       Md5Check = 5,

       /// <summary>
       /// Get the number of items in a zipfile
       /// </summary>
       NumberofItems = 6
    }

    /// <summary>
/// Delegate Progress
/// </summary>
/// <param name="e">Progress</param>
    public delegate void ProgressEventHandler(ProgressInfoEvent e);
}
