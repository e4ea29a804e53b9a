using UnityEngine;

#pragma warning disable 414
namespace PlayFab.UUnit
{
    /// <summary>
    /// Special gameObject which runs unit tests consecutively and reports back to stdout.
    /// </summary>
    public class UnityIncrementalTestRunner : MonoBehaviour
    {
        UUnitTestSuite suite = new UUnitTestSuite();

        /// <summary>
        /// Find all testcases and assign the testsuite
        /// </summary>
        public void Start()
        {
            suite.FindAndAddAllTestCases(typeof(UUnitTestCase));
        }

        /// <summary>
        /// Incremental runner updates the testcase results over frames
        /// Prints the results to stdout using Debug.Log statements at the end
        /// </summary>
        public void Update()
        {
            // RunOneTest is called once per frame. Once it returns true, the summary is logged and
            // this object is destroyed, so the summary is printed only once.
            if (suite.RunOneTest())
            {
                UUnitTestResult results = suite.GetResults();
                UnityEngine.Debug.Log(results.Summary());

                Destroy(gameObject); // Needed for IOS stdout flush
            }
        }
    }
}
